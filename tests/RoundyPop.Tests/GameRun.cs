using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.PopStar;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoundyPop.Tests
{
    /// <summary>
    /// The real game, started as the host starts it (BubbleActivity), in a window under Xvfb, stepped frame by frame.
    /// Touches go in through MonoGame's TouchPanel and the back key through its keyboard, so they take the game's own
    /// input path. Each run has its own empty data folder unless it is handed one (a restart).
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public GameRun(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "roundypop-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            // PopStarGame.Initialize adds to these static lists: each run starts with them empty, as a new process does
            Config.Vector2s.Clear();
            Config.Vector2g.Clear();
            Config.Vector2l.Clear();
            Activity = new BubbleActivity();
            Game = Activity.CreateGame();
            Game.RunOneFrame();
        }

        public string DataFolder { get; private set; }

        public BubbleActivity Activity { get; private set; }

        public PopStarGame Game { get; private set; }

        public GameScreen Top
        {
            get { return Game.Screens.FocusScreen; }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Steps until the condition holds; fails after the given number of frames.</summary>
        public void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return;
                }
                Game.RunOneFrame();
            }
            Assert.True(condition(), "not reached after " + maxFrames + " frames; top screen: " + Top);
        }

        public T WaitFor<T>(int maxFrames = 600) where T : GameScreen
        {
            Until(() => Top is T, maxFrames);
            return (T)Top;
        }

        /// <summary>A finger down and up at a point of the 480x800 screen.</summary>
        public void Tap(float x, float y)
        {
            Touch(TouchLocationState.Pressed, x, y);
            Frames(2);
            Touch(TouchLocationState.Released, x, y);
            Frames(2);
        }

        /// <summary>The phone's back key (Escape here), pressed and let go.</summary>
        public void Back()
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Add(Keys.Escape);
            Frames(1);
            keys.Remove(Keys.Escape);
            Frames(1);
        }

        private void Touch(TouchLocationState state, float x, float y)
        {
            typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null)
                .Invoke(null, new object[] { 1, state, new Vector2(x, y) });
        }

        /// <summary>Play from the menu (the first time through the help, closed with back) until a level's board is in play.</summary>
        public GamePlayScreen PlayToBoard()
        {
            WaitFor<MenuScreen>();
            Frames(30);
            Tap(240, 540);
            WaitFor<HelpScreen>(60);
            Back();
            Until(() => Top is GamePlayScreen && Bank.state == GameState.Playing, 900);
            return (GamePlayScreen)Top;
        }

        public VariableBank Bank
        {
            get { return PopStarGame.Current.variableBank; }
        }

        /// <summary>
        /// Lays the board out, rows from the top, one letter a column (r b g y p; '.' is empty), through the game's own
        /// save (saveJewels) and continue (a new GamePlayScreen with isContinue), as Pause→Menu→Continue does.
        /// </summary>
        public GamePlayScreen SetBoard(GamePlayScreen gps, params string[] rows)
        {
            gps.saveJewels();
            string[] names = { "red", "blue", "green", "yellow", "pink" };
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    RoundyBank rb = StateManager.Shared.Get<RoundyBank>("roundy_" + (i * 10 + j));
                    int k = "rbgyp".IndexOf(rows[i][j]);
                    rb.jewels_row = k < 0 ? -1 : i;
                    rb.jewels_col = k < 0 ? -1 : j;
                    rb.jewName = rb.TextureName = names[Math.Max(k, 0)];
                }
            }
            Bank.lastState = GameState.Playing;
            gps.Navigate(new GamePlayScreen(), new NavigationParameter("isContinue", true));
            Frames(2);
            return (GamePlayScreen)Top;
        }

        /// <summary>The centre of a board cell (48 px squares under the top bar at y 137).</summary>
        public void TapCell(int row, int col)
        {
            Tap(col * 48 + 24, 137 + row * 48 + 24);
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>The labels (and buttons) of all the screen's layers, layer by layer in the order they were added.</summary>
        public static IEnumerable<Label> Labels(GameScreen screen)
        {
            var layers = (IEnumerable<Layer>)typeof(GameScreen).GetField("layers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            return layers.SelectMany(l => l.Children).OfType<Label>().ToList();
        }
    }
}
