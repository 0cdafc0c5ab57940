/*
 * Shows a popup over the game-play screen when the player lacks coins for a save-me, undo or bomb
 * action, telling them how many coins they are short and offering OK or Cancel. LoadContent
 * registers the instance in Config.ceScreen, reads the pending action and the coin state from the
 * shared VariableBank, computes the shortfall and builds the labels and buttons. OK saves the
 * board through the game-play screen, sets the store flags and pops up the payment screen.
 * Whenever this screen's state changes to Active, handleScreen checks the price again; if it is
 * now affordable it starts the action on the game-play screen and closes, otherwise it refreshes
 * the shortfall text. UnloadContent releases the textures and clears Config.ceScreen.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.Effects;

namespace MelraRel.PopStar
{
    public class CoinNotEnoughScreen : GameScreen
    {
        private ContentManager contentManager;

        private Button buttonOk, buttonCancel;
        private Button buttonCMP;
        /// <summary>
        /// Cleared on each OK release and set by Update, so a store return is picked up once per OK
        /// press.
        /// </summary>
        private bool hasCheckedStore = false;
        private bool hasGetPur;
        private VariableBank variableBank;
        /// <summary>
        /// The GamePlayScreen passed to the constructor; the popup calls it to save the board and
        /// to start the bought action.
        /// </summary>
        private GamePlayScreen p;
        public enum ActionType
        {
            Undo, SaveMe, Bomb, None
        }
        /// <summary>
        /// l holds the shortfall label that handleScreen rewrites in place.
        /// </summary>
        private Label l,l1;
        public CoinNotEnoughScreen(GamePlayScreen p)
        {
            Name = "CoinNotEnoughScreen";
            this.p = p;
            Orientation = DisplayOrientation.PortraitDown;
        }
        protected override void LoadContent()
        {
            // Stays set until UnloadContent, so other code can reach this popup while it is
            // loaded.
            Config.ceScreen = this;
            this.BackKeyPressed += new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            this.StateChanged += new EventHandler<ScreenStateChangedEventArgs>(Screen_StateChanged);
            variableBank = PopStarGame.Current.variableBank;
            // Counts each time the popup loads, next to coinsBuyClickedCnt, which OK increments.
            variableBank.coinsBuyPopedCnt += 1;
            // A private ContentManager, so UnloadContent releases only the textures and fonts this
            // popup loaded.
            this.contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
            Layer layerBackground = new Layer() { ZIndex = 1 };
            SpriteFont f = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? "Fonts\\Huakang25" : "Fonts\\RockoUltraFLF20");
            Texture2D t = null;
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                t = contentManager.Load<Texture2D>("Textures\\GameScreen\\bg_needmorecoin_cmp");
            }
            else
                t = contentManager.Load<Texture2D>("Textures\\GameScreen\\bg_needmorecoin");
            layerBackground.AddChild(new Label() { Position = new Vector2(44, 134), Background = t });
             t = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\bg_biaoti",PopStarGame.Current.Language));
            layerBackground.AddChild(new Label
            {
                Background = t,
                Position = new Vector2(70, 178)
            });
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                layerBackground.AddChild(new Label
                {
                    Position = new Vector2(81, 480 - 225),
                    Font = f,
                    Color = Color.White,
                    Text = "你没有足够的金币!"
                });
            }
            else
            {
                layerBackground.AddChild(new Label
                {
                    Position = new Vector2(81, 480 - 235),
                    Font = f,
                    Color = Color.White,
                    Text = "You don't have enough"
                });

                layerBackground.AddChild(new Label
                {
                    Position = new Vector2(81, 480 - 207),
                    Font = f,
                    Color = Color.White,
                    Text = "coins!"
                });
            }

            // The price doubles with each use. SaveMe: 100·2^undoTimesSave, so with undoTimesSave
            // 2 the price is 400 and 150 coins leave a shortfall of 250. Bomb: 5·2^bombTimes, so
            // bombTimes 3 gives 40.
            int lackCoins = 0;

            if (variableBank.at == ActionType.SaveMe)
            {
                int coinsV = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
                lackCoins = coinsV - variableBank.coins;

            }
            else if (variableBank.at == ActionType.Undo)
            {
                // The undo price is 10·2^undoTimes. The last coinsSteps entry is taken off the
                // coins first, so coinsSteps must hold at least one entry. With undoTimes 1 the
                // price is 20, and with 30 coins and a last step of 15 the shortfall is 20 − 15 =
                // 5.
                int coinsV = (int)(10 * Math.Pow(2, variableBank.undoTimes));
                int coinsReturn = variableBank.coinsSteps[variableBank.coinsSteps.Count - 1];
                lackCoins = coinsV - (variableBank.coins - coinsReturn);

            }
            else if (variableBank.at == ActionType.Bomb)
            {
                int coinsV = (int)(5 * Math.Pow(2, variableBank.bombTimes));
                lackCoins = coinsV - variableBank.coins;

            }
            // The Chinese text always fits on one line.
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                l = new Label
                {

                    Position = new Vector2(81, 480 - 181),
                    Font = f,
                    Color = Color.White,
                    Text = string.Format("还需要 {0} 金币.", lackCoins)
                };

            }
            else if (lackCoins < 10000)
            {

                l = new Label
                {
                    Position = new Vector2(81, 480 - 171),
                    Font = f,
                    Color = Color.White,
                    Text = string.Format("Need {0} coins more.", lackCoins)
                };
            }
            else
            {

                l = new Label
                {
                    Position = new Vector2(81, 480 - 171),
                    Font = f,
                    Color = Color.White,
                    Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? string.Format("还需要 {0} 金币.", lackCoins) : string.Format("Need {0} coins \r\nmore.", lackCoins)
                };
            }
            layerBackground.AddChild(l);


            // Each button swaps to its "_on" texture on Pressed and back on Released; the action
            // runs on Released.
            buttonOk = new Button();
            buttonOk.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_ok");

            buttonOk.Position = new Vector2(480 - 34 - 190, 800 - 367);
            buttonOk.Pressed += new EventHandler<TouchEventArgs>(buttonOk_Pressed);
            buttonOk.Released += new EventHandler<TouchEventArgs>(buttonOk_Released);

            layerBackground.AddChild(buttonOk);


            buttonCancel = new Button();
            buttonCancel.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_cancel");

            buttonCancel.Position = new Vector2(112, 800 - 367);
            buttonCancel.Pressed += new EventHandler<TouchEventArgs>(buttonCancel_Pressed);
            buttonCancel.Released += new EventHandler<TouchEventArgs>(buttonCancel_Released);
            layerBackground.AddChild(buttonCancel);



            this.AddLayer(layerBackground);




            // Runs after the layer is added, so the base screen sees the finished layout.
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Frees everything this popup loaded before it drops its global registration.
            contentManager.Unload();
            Config.ceScreen = null;
            base.UnloadContent();
        }
        private void buttonCMP_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

        }


        private void buttonOk_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            // Textures are loaded on each press; the ContentManager hands back the cached asset
            // after the first load.
            buttonOk.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok_on");

        }
        /// <summary>
        /// Has the game-play screen save its board, then re-arms the store detection in Update by
        /// clearing hasCheckedStore and hasGoToStoreDeactivated. It then counts the click and opens
        /// the payment popup over this screen.
        /// </summary>
        private void buttonOk_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;

            buttonOk.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok");
            variableBank.goToStore = true;
            p.saveJewels();
            hasCheckedStore = false;
            variableBank.hasGoToStoreDeactivated = false;
            variableBank.coinsBuyClickedCnt += 1;

            Popup(new IAPPaymentScreen(), new NavigationParameter[0]);

            return;

        }

        private void buttonCancel_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            buttonCancel.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel_on");
        }
        private void buttonCancel_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            // Clears the shared save-me flag before closing, so a cancelled purchase doesn't leave
            // it set.
            variableBank.IsSaveMeHandling = false;
            buttonCancel.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel");
            // Closes with a 0.2-second scale effect; the back key below does the same.
            ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0));
        }
        /// <summary>
        /// Handled the same way as Cancel.
        /// </summary>
        private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            variableBank.IsSaveMeHandling = false;
            ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0));
        }

        private void Screen_StateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            // Fires when the screen first becomes active and again whenever it turns active later,
            // for example after the payment popup closes, so the price is checked again against
            // the current coins.
            if (e.CurrentState == ScreenState.Active)
            {
                handleScreen();
            }

        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {

            if (Enabled)
            {
                // goToStore and this screen's reset of hasGoToStoreDeactivated come from the OK
                // release, but hasGoToStoreDeactivated must be set true by other code. Once both
                // are set, the flags are recorded a single time until the next OK press.
                if (variableBank.goToStore && variableBank.hasGoToStoreDeactivated && !hasCheckedStore)
                {
                    variableBank.hasGoToStoreDeactivated = false;
                    hasCheckedStore = true;
                    hasGetPur = true;
                }
            }
            base.Update(elapsedTime, totalTime);
        }
        /// <summary>
        /// Checks at full price.
        /// </summary>
        public void handleScreen()
        {
            handleScreen(false);
        }
        /// <summary>
        /// With cmp true the price is forced to 0, so the action always qualifies and the popup
        /// closes.
        /// </summary>
        public void handleScreen(bool cmp)
        {
            if (variableBank.at == ActionType.SaveMe)
            {
                int coinsV = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
                if (cmp)
                {
                    coinsV = 0;
                }
                if (coinsV <= variableBank.coins)
                {
                    // Tells the game-play screen to go to the save-me state, passes the price
                    // paid, then closes.
                    p.resetJewels(GameState.ToSaveMe);
                    p.setSaveParam(coinsV);
                    ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0));
                }
            }
            else if (variableBank.at == ActionType.Undo)
            {
                int coinsV = (int)(10 * Math.Pow(2, variableBank.undoTimes));
                if (cmp)
                {
                    coinsV = 0;
                }
                // Read before the affordability test, so coinsSteps must be non-empty here as
                // well. setUndoLabelInfo runs whether or not the undo is affordable.
                int coinsReturn = variableBank.coinsSteps[variableBank.coinsSteps.Count - 1];
                p.setUndoLabelInfo();
                if (coinsV <= variableBank.coins)
                {
                    p.resetJewels(GameState.Undo);
                    // Passes both the price and the coins from the last step to the undo.
                    p.setUndoParam(coinsV, coinsReturn);
                    ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0));
                }
            }
            else if (variableBank.at == ActionType.Bomb)
            {
                int coinsV = (int)(5 * Math.Pow(2, variableBank.bombTimes));
                if (cmp)
                {
                    coinsV = 0;
                }
                if (coinsV <= variableBank.coins)
                {
                    // A free bomb (cmp) goes through setBompParam. A paid bomb only returns the
                    // board to the Playing state.
                    if (cmp)
                    {
                        p.setBompParam();
                    }
                    else
                        p.resetJewels(GameState.Playing);
                    ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0));
                }
            }
            // Runs even when ExitScreen was just called, so the label is refreshed during the
            // closing effect. The same formulas as LoadContent are used at full price, whatever
            // cmp was.
            int lackCoins = 0;

            if (variableBank.at == ActionType.SaveMe)
            {
                int coinsV = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
                lackCoins = coinsV - variableBank.coins;

            }
            else if (variableBank.at == ActionType.Undo)
            {
                int coinsV = (int)(10 * Math.Pow(2, variableBank.undoTimes));
                int coinsReturn = variableBank.coinsSteps[variableBank.coinsSteps.Count - 1];
                lackCoins = coinsV - (variableBank.coins - coinsReturn);

            }
            else if (variableBank.at == ActionType.Bomb)
            {
                int coinsV = (int)(5 * Math.Pow(2, variableBank.bombTimes));
                lackCoins = coinsV - variableBank.coins;

            }
            // Same line-break rule as in LoadContent: only the English text wraps once the
            // shortfall reaches 10000.
            if (lackCoins < 10000)
                l.Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? string.Format("还需要 {0} 金币.", lackCoins) : string.Format("Need {0} coins more.", lackCoins);
            else
                l.Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? string.Format("还需要 {0} 金币.", lackCoins) : string.Format("Need {0} coins \r\nmore.", lackCoins);
        }
    }
}
