/*
 * Runs a coin store screen. LoadContent builds a fixed background, a header with the coin count
 * and a refresh button, and a scrollable product layer, which ShowProducts fills from a hard-coded
 * list of coin packs priced through GetPrice. Releasing a buy button passes that button's Name,
 * which holds the product id, to the activity's buyItem, but only if no gesture has been seen
 * since the last screen-level release. HandleInput and Update share deltaY to drag and coast the
 * product layer. LimitScrollBoundary pins the layer into a band around headerHeight and the 780
 * line, and SpringBackAnimation eases it back to rest.
 */
using System;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.XNA.GameServiceModels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
namespace MelraRel.PopStar
{
    public class IAPPaymentScreen : GameScreen
    {
        private const string STORAGE = "__IAP";
        private const string ICON_PREFIX = "icon_";
        public static bool TestMode = false;

        private SpriteFont font48bold;
        private SpriteFont font36;
        private SpriteFont font36bold;
        private SpriteFont font28;
        private SpriteFont fontMiddle;
        private SpriteFont huakang30;

        private Texture2D buttonBuyTexture;
        private Texture2D buttonBuyOnTexture;

        private Layer productListLayer;
        private Label lblCoin;
        private Button buttonRefresh;
        /// <summary>
        /// Top rest line of the product layer. ShowProducts sets it to 90, LimitScrollBoundary lets
        /// the layer sit at most 20 pixels below it, and SpringBackAnimation returns the layer to
        /// it.
        /// </summary>
        int headerHeight = 0;

        /// <summary>
        /// Every asset loaded through this manager is released together in UnloadContent, so the
        /// texture and font fields that came from it become unusable after that.
        /// </summary>
        ContentManager contentManager;

        /// <summary>
        /// Spins the refresh button a full turn per second while products reload; ShowProducts
        /// removes it when it finishes.
        /// </summary>
        AERotationLoopEffect refreshEffect = new AERotationLoopEffect(TimeSpan.FromSeconds(1), -MathHelper.TwoPi);

        public IAPPaymentScreen()
            : base()
        {
            Name = "IAPPaymentScreen";
            Orientation = DisplayOrientation.PortraitDown;
            MovedDetectionDisabled = true;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            contentManager = new ContentManager((Context as PopStarGame).Services, "Content");

            Released += IAPPaymentScreen_Released;

            BackKeyPressed += new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);

            GraphicsDevice device = (Context as AEGame).GraphicsDevice;

            Texture2D refreshTexture = contentManager.Load<Texture2D>("Textures\\IAPPaymentScreen\\iap_btn_refresh");
            Texture2D refreshOnTexture = contentManager.Load<Texture2D>("Textures\\IAPPaymentScreen\\iap_btn_refresh_on");

            buttonBuyTexture = contentManager.Load<Texture2D>("Textures\\Store\\btn_buy");
            buttonBuyOnTexture = contentManager.Load<Texture2D>("Textures\\Store\\btn_buy_on");

            SpriteFont fontLargeMoney = contentManager.Load<SpriteFont>("Fonts\\money_large_font");
            
            font28 = contentManager.Load<SpriteFont>("Fonts\\iap_font_arial_28");
            // DefaultCharacter is drawn in place of any glyph the font lacks; without it, XNA's
            // SpriteFont throws when asked to draw such a character. Here a missing glyph becomes
            // a space, and in the other fonts below it becomes an asterisk.
            font28.DefaultCharacter = ' ';

            font48bold = contentManager.Load<SpriteFont>("Fonts\\iap_font_arial_48_bold");
            font48bold.DefaultCharacter = '*';

            font36 = contentManager.Load<SpriteFont>("Fonts\\iap_font_arial_36");
            font36.DefaultCharacter = '*';

            font36bold = contentManager.Load<SpriteFont>("Fonts\\iap_font_arial_36_bold");
            font36bold.DefaultCharacter = '*';


            huakang30 = contentManager.Load<SpriteFont>("Fonts\\Huakang30");

            fontMiddle = Get<SpriteFont>("Shared", "MiddleMoneyFont");
            fontMiddle.DefaultCharacter = '*';

            Layer bgLayer = CreateLayer();
            // Z order is background 0, product list 1, header 2, so rows scrolled upward pass
            // beneath the header.
            bgLayer.ZIndex = 0;
            bgLayer.AddChild(new Background()
            {
                Image = contentManager.Load<Texture2D>("Textures\\GameOver\\di"),
            });

            Layer headerLayer = CreateLayer();
            headerLayer.ZIndex = 2;

            headerLayer.AddChild(new Label()
            {
                Position = new Vector2(298, 5),
                Background = contentManager.Load<Texture2D>("Textures\\Store\\coin"),
            });

            lblCoin = new Label()
            {
                Text = Convert.ToString(PopStarGame.Current.variableBank.coins),
                Font = font36bold,
                Color = Color.Yellow,
                Position = new Vector2(343, 6),
            };
            headerLayer.AddChild(lblCoin);

            headerLayer.AddChild(new Label()
            {
                Position = new Vector2(143, 45),
                Background = contentManager.Load<Texture2D>("Textures\\Store\\store"+ (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "_chn" : "")),
            });

            buttonRefresh = new Button();
            buttonRefresh.Background = refreshTexture;
            buttonRefresh.BackgroundOn = refreshOnTexture;
            // Putting the origin at the texture centre makes refreshEffect rotate the button about
            // its middle. Adding the same origin to the position keeps the top-left corner at
            // (389, 30); for example, a 48 by 48 texture gives origin (24, 24) and position (413,
            // 54).
            buttonRefresh.Origin = refreshTexture.Bounds.Center.ToVector2();
            buttonRefresh.Position = new Vector2(389, 30) + buttonRefresh.Origin;
            buttonRefresh.Released += new EventHandler<TouchEventArgs>(buttonRefresh_Released);
            headerLayer.AddChild(buttonRefresh);
                      
            productListLayer = CreateLayer();
            productListLayer.ZIndex = 1;

            // ShowProducts ends by enabling the refresh button, so the disable must come after the
            // call.
            ShowProducts();

            buttonRefresh.Enabled = false;

            base.LoadContent();
        }

        /// <summary>
        /// Any touch release on the screen ends the current gesture. The list springs back if it is
        /// pinned at a limit, and clearing hasGesture lets the next buy-button release purchase.
        /// </summary>
        void IAPPaymentScreen_Released(object sender, TouchEventArgs e)
        {
            SpringBackAnimation();
            hasGesture = false;
        }

        void back_Pressed(object sender, TouchEventArgs e)
        {
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\btn_back_on");
            AudioManager.Current.PlaySoundEffect("Button_Click");
        }

        void back_Released(object sender, TouchEventArgs e)
        {
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\btn_back");
            ExitScreen();
        }

        /// <summary>
        /// These tint handlers serve the "Other" row, which starts White; after a release it stays
        /// purple (132, 65, 129), and neither handler starts a purchase.
        /// </summary>
        void buttonOtherPayment_Pressed(object sender, TouchEventArgs e)
        {
            (sender as Button).Color = Color.White;
        }

        void buttonOtherPayment_Released(object sender, TouchEventArgs e)
        {
            ((Button)sender).Color = new Color(132, 65, 129);
        }

        /// <summary>
        /// ShowProducts finishes by enabling the button and stopping the spin, so the disable and
        /// the spin are applied after it, and both remain until ShowProducts next runs.
        /// </summary>
        void buttonRefresh_Released(object sender, TouchEventArgs e)
        {
            ShowProducts();
            buttonRefresh.Enabled = false;

            buttonRefresh.ApplyEffects(refreshEffect);
        }

        public override void UnloadContent()
        {
            Released -= IAPPaymentScreen_Released;

            // Releases the store textures and the fonts loaded here, so ShowProducts must not run
            // after this.
            contentManager.Unload();

            base.UnloadContent();
        }

        /// <summary>
        /// hasGesture marks a drag or flick since the last screen release and blocks purchases.
        /// deltaY holds either one gesture's drag offset or the flick momentum that Update applies.
        /// overTop is set when the list rises above headerHeight and is cleared by ShowProducts or
        /// the top spring-back.
        /// </summary>
        private bool hasGesture;
        private float deltaY;
        private bool overTop;

        public override bool HandleInput(InputState input)
        {
            bool result = base.HandleInput(input);

            if (input.Gestures.Count > 0)
            {
                hasGesture = true;
                // Each new gesture batch zeroes deltaY, which also cancels momentum left over from
                // an earlier flick.
                deltaY = 0;

                foreach (GestureSample gesture in input.Gestures)
                {
                    // A drag's Y delta is applied, clamped and reset by the lines after the Flick
                    // check, so deltaY never accumulates across gestures.
                    if (gesture.GestureType == GestureType.VerticalDrag)
                    {
                        deltaY += gesture.Delta.Y;
                    }
                    if (gesture.GestureType == GestureType.Flick)
                    {
                        // deltaY is already zero here, so this only re-clamps. Then 5% of the
                        // flick velocity becomes momentum; for example, Delta.Y of -2000 gives
                        // -100. Returning skips any later gestures in the batch, and the value
                        // returned comes from a second call to base.HandleInput instead of result.
                        productListLayer.Position += new Vector2(0, deltaY);
                        LimitScrollBoundary();
                        deltaY = 0;
                        deltaY = gesture.Delta.Y * 0.05f;
                        return base.HandleInput(input);
                    }

                    productListLayer.Position += new Vector2(0, deltaY);
                    LimitScrollBoundary();
                    deltaY = 0;
                }
            }

            return result;
        }
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // Each Update first shrinks the momentum with SmoothStep at amount 0.2, which moves it
            // 0.2*0.2*(3-0.4) = 0.104 of the way to zero, then applies it. For example, -100 moves
            // the list -89.6, then about -80.3. The decay runs once per call and does not use
            // elapsedTime.
            if (Math.Abs(deltaY) > 0)
            {
                deltaY = MathHelper.SmoothStep(deltaY, 0, 0.2f);
                // When the speed falls to 1 pixel or less, or the list hits a limit, momentum
                // stops and the list springs back if it is pinned.
                if (Math.Abs(deltaY) > 1)
                {
                    productListLayer.Position += new Vector2(0, deltaY);
                    bool isReleased = LimitScrollBoundary();

                    if (isReleased)
                    {
                        deltaY = 0;

                        SpringBackAnimation();
                    }
                }
                else
                {
                    deltaY = 0;
                    SpringBackAnimation();
                }
            }
            // Rewritten every frame, so any change to variableBank.coins shows without rebuilding
            // the header.
            lblCoin.Text = Convert.ToString(PopStarGame.Current.variableBank.coins);
            base.Update(elapsedTime, totalTime);
        }

        /// <summary>
        /// Returns true only when it had to pin the layer. The bottom edge (Y + Height) may not
        /// rise above 780; for example, Height 900 at Y -200 puts the bottom at 700, so Y becomes
        /// -120. The top may not sink below headerHeight + 20, which is 110 after ShowProducts.
        /// </summary>
        private bool LimitScrollBoundary()
        {
            if (productListLayer.Position.Y + productListLayer.Height < 780)
            {
                productListLayer.Position = new Vector2(0, 780 - productListLayer.Height);

                return true;
            }
            else if (productListLayer.Position.Y > headerHeight + 20)
            {
                productListLayer.Position = new Vector2(0, headerHeight+20);

                return true;
            }
            else if (productListLayer.Position.Y < headerHeight)
            {
                overTop = true;
            }

            return false;
        }

        /// <summary>
        /// Acts only when the layer sits exactly on a pinned line, compared by exact float equality
        /// against where LimitScrollBoundary puts it. From the bottom pin, it eases over 100 ms
        /// until the bottom edge reaches 800, 20 pixels lower. From the top pin, it eases up to
        /// headerHeight and clears overTop on completion. In every other position it does nothing.
        /// </summary>
        void SpringBackAnimation()
        {
            if (productListLayer.Position.Y + productListLayer.Height == 780)
            {
                productListLayer.ApplyEffects(new AEMoveToEffect(TimeSpan.FromMilliseconds(100), new Vector2(0, 800 - productListLayer.Height)));
            }
            else if (productListLayer.Position.Y == headerHeight + 20)
            {
                productListLayer.ApplyEffects(new AEMoveToEffect(TimeSpan.FromMilliseconds(100), new Vector2(0, headerHeight))
                {
                    Completed = () =>
                    {
                        overTop = false;
                    }
                });
            }
        }

        void OkClicked(object sender, DialogClickEventArgs e)
        {
        }

        void ShowProducts()
        {
            overTop = false;
            headerHeight = 90;

            // Clearing first makes a refresh replace the rows instead of stacking a second set.
            productListLayer.Clear();
            // Description carries the product id that reaches buyItem through the button Name, and
            // Name is the display text. Price goes through GetPrice, so under Lan.ch the rows show
            // mapped whole amounts; for example, 0.99 becomes 6.
            Item[] items = new Item[]{
                new Item()
                {
                    Price = GetPrice(99.99),
                    Name = "150000 coins",
                    Description= "com.aeroundypop.coin.150000",
                    GoodsList = new List<Goods>()
                    {
                        new Goods()
                        {
                            Amount = 150000,
                        }
                    },
                },
                new Item()
                {
                    Price = GetPrice(29.99),
                    Name = "27500 coins",
                    Description= "com.aeroundypop.coin.27500",
                    GoodsList = new List<Goods>()
                    {
                        new Goods()
                        {
                            Amount = 27500,
                        }
                    },
                },
                new Item()
                {
                    Price = GetPrice(9.99),
                    Name = "7000 coins",
                    Description= "com.aeroundypop.coin.7000",
                    GoodsList = new List<Goods>()
                    {
                        new Goods()
                        {
                            Amount = 7000,
                        }
                    },
                },
                new Item()
                {
                    Price = GetPrice(2.99),
                    Name = "1500 coins",
                    Description= "com.aeroundypop.coin.1500",
                    GoodsList = new List<Goods>()
                    {
                        new Goods()
                        {
                            Amount = 1500,
                        }
                    },
                },
                new Item()
                {
                    Price = GetPrice(0.99),
                    Name = "480 coins",
                    Description= "com.aeroundypop.coin.480",
                    GoodsList = new List<Goods>()
                    {
                        new Goods()
                        {
                            Amount = 480,
                        }
                    },
                },
            };

            int i = 0;
            // Walks the array backwards while i counts rows up from 0, so the 480-coin pack is row
            // 0 at the top and the 150000 pack is row 4. Rows are spaced 114 pixels apart from y
            // 143, and the icon name is store_0{i+1} capped at 5; for example, row 2 sits at y 371
            // and loads store_03.
            for (int j = items.Count() - 1; j >= 0; j--)
            {
                Item item = items[j];
                productListLayer.AddChild(new Background()
                {
                    Image = contentManager.Load<Texture2D>("Textures\\Store\\store_bg"),
                    Position = new Vector2(12, 143 + 114 * i),
                });

                productListLayer.AddChild(new Background()
                {
                    Image = contentManager.Load<Texture2D>(string.Format("Textures\\Store\\store_0{0}", i + 1 > 5 ? 5 : i + 1)),
                    Position = new Vector2(18, 149 + 114 * i),
                });

                productListLayer.AddChild(new Label()
                {
                    Font = PopStarGame.Current.Language == PopStarGame.Lan.ch ? huakang30 : font48bold,
                    Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? item.Name.Replace("coins","金币") : item.Name,
                    Scale = 0.7f,
                    Color = new Color(58, 151, 1),
                    Position = new Vector2(118, 149 + 114 * i),
                    Height = 103,
                    Alignment = AlignmentType.Center
                });

                Button buttonBuy = new Button();
                buttonBuy.Name = item.Description;
                buttonBuy.Background = buttonBuyTexture;
                buttonBuy.BackgroundOn = buttonBuyOnTexture;
                buttonBuy.Font = font28;
                buttonBuy.Color = Color.White;
                // Price followed by a currency sign, such as "0.99$" or, under Lan.ch, "6￥". The
                // double is formatted with the current culture.
                buttonBuy.Text = item.Price + (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "￥" : "$");
                buttonBuy.Alignment = AlignmentType.Center;
                buttonBuy.Position = new Vector2(355, 143 + 114 * i);
                buttonBuy.Pressed += new EventHandler<TouchEventArgs>(buttonBuy_Pressed);
                buttonBuy.Released += new EventHandler<TouchEventArgs>(buttonBuy_Released);
                productListLayer.AddChild(buttonBuy);

                i++;
            }

            // After the loop i is 5, and this row uses a 102-pixel step, so it sits at y 653
            // rather than the 713 the 114 step would give. Its button has no background, shows
            // Price 0 with the currency sign, and is wired to the tint handlers instead of a
            // purchase.
            Item otherTransactionItem = new Item();
            otherTransactionItem.Price = 0;
            otherTransactionItem.Name = "OtherTransaction";
            otherTransactionItem.Description = "OtherTransaction";

            productListLayer.AddChild(new Background()
            {
                Image = contentManager.Load<Texture2D>("Textures\\Store\\store_bg"),
                Position = new Vector2(12, 143 + 102 * i),
            });

            productListLayer.AddChild(new Label()
            {
                Font = (Context as PopStarGame).Language == PopStarGame.Lan.ch ? huakang30 : font48bold,
                Text = (Context as PopStarGame).Language == PopStarGame.Lan.ch ? "其他购买方式" : "Other",
                Color = Color.White,
                Position = new Vector2(12, 149 + 102 * i),
                Height = 92,
                Width = 464,
                Alignment = AlignmentType.Center
            });

            Button otherTransaction = new Button();
            otherTransaction.Name = otherTransactionItem.Description;
            otherTransaction.Font = font48bold;
            otherTransaction.Color = Color.White;
            otherTransaction.Text = otherTransactionItem.Price + ((Context as PopStarGame).Language == PopStarGame.Lan.ch ? "￥" : "$");
            otherTransaction.Alignment = AlignmentType.Center;
            otherTransaction.Position = new Vector2(355, 143 + 102 * i);
            otherTransaction.Pressed += new EventHandler<TouchEventArgs>(buttonOtherPayment_Pressed);
            otherTransaction.Released += new EventHandler<TouchEventArgs>(buttonOtherPayment_Released);
            productListLayer.AddChild(otherTransaction);

            buttonRefresh.Enabled = true;
            buttonRefresh.RemoveEffects(refreshEffect);
        }

        void buttonBuy_Pressed(object sender, TouchEventArgs e)
        {
            (sender as Button).Color = Color.White;
        }

        void buttonBuy_Released(object sender, TouchEventArgs e)
        {
            // A release that ends a drag or flick must not buy; hasGesture stays set until the
            // screen-level Released handler clears it.
            if (hasGesture)
            {
                return;
            }
            // Purchases go through the activity only when it reports in-app support; otherwise the
            // release does nothing. The id passed is the button Name, for example
            // "com.aeroundypop.coin.480".
            if ((Microsoft.Xna.Framework.Game.Activity as BubbleActivity).inAppsSupported)
            {
                (Microsoft.Xna.Framework.Game.Activity as BubbleActivity).buyItem(((Button)sender).Name);
            }
        }

        private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            ExitScreen();
        }

        /// <summary>
        /// Under Lan.ch, each listed tier maps to a fixed whole amount by exact double comparison,
        /// which matches only because callers pass the same literals, and an unlisted tier returns
        /// 0. In other languages the price comes back unchanged.
        /// </summary>
        private double GetPrice(double price)
        {
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                if (price == 0.99)
                {
                    return 6;
                }
                else if (price == 2.99)
                {
                    return 19;
                }
                else if (price == 6.99)
                {
                    return 44;
                }
                else if (price == 9.99)
                {
                    return 63;
                }
                else if (price == 29.99)
                {
                    return 189;
                }
                else if (price == 99.99)
                {
                    return 630;
                }

                return 0;
            }

            return price;
                                                           
        }
    }
}
