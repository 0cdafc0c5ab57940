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
using Microsoft.Xna.Framework.Media;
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
        /// <summary>
        /// Without a folder, a new empty one is made under the temp folder. With one, the run is a
        /// restart on what an earlier run saved.
        /// </summary>
        public GameRun(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "roundypop-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            // The high score stub's file goes under this folder too.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            // Each run starts as a new process does: PopStarGame.Initialize adds to these static lists, and the store is read from its file.
            Config.Vector2s.Clear();
            Config.Vector2g.Clear();
            Config.Vector2l.Clear();
            // Clearing the cached store makes the next StateManager.Shared read this folder's
            // file.
            typeof(StateManager).GetField("shared", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Activity = new BubbleActivity();
            Game = Activity.CreateGame();
            // MonoGame's RunOneFrame initialises the game on its first call, so the game is up
            // when the constructor returns.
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
            // The condition is checked before each frame and once more after the last, so
            // maxFrames 0 still checks it once; a failure names the top screen.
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
            // The press and the release each get two frames, so the game's update sees them apart.
            Touch(TouchLocationState.Pressed, x, y);
            Frames(2);
            Touch(TouchLocationState.Released, x, y);
            Frames(2);
        }

        /// <summary>The phone's back key (Escape here), pressed and let go.</summary>
        public void Back()
        {
            // MonoGame keeps the pressed keys in this internal list. Escape is held for one frame,
            // then let go for one.
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Add(Keys.Escape);
            Frames(1);
            keys.Remove(Keys.Escape);
            Frames(1);
        }

        /// <summary>A finger put down at a point, moved by each step (a frame each) and lifted where it ends.</summary>
        public void Drag(float x, float y, params Vector2[] steps)
        {
            // For example, Drag(100, 100, new Vector2(10, 0), new Vector2(0, 5)) moves to (110,
            // 100), then (110, 105), and lifts at (110, 105).
            Touch(TouchLocationState.Pressed, x, y);
            Frames(1);
            foreach (Vector2 step in steps)
            {
                x += step.X;
                y += step.Y;
                Touch(TouchLocationState.Moved, x, y);
                Frames(1);
            }
            Touch(TouchLocationState.Released, x, y);
            Frames(1);
        }

        public void Touch(TouchLocationState state, float x, float y, int finger = 1)
        {
            // TouchPanel.AddEvent is internal to MonoGame. One touch keeps the same finger id from
            // press to release.
            typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null)
                .Invoke(null, new object[] { finger, state, new Vector2(x, y) });
        }

        /// <summary>Play from the menu (the first time through the help, closed with back) until a level's board is in play.</summary>
        public GamePlayScreen PlayToBoard()
        {
            WaitFor<MenuScreen>();
            Frames(30);
            Tap(240, 540);
            // The help shows on the first Play only, and Back closes it.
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
            // saveJewels writes all 100 roundy_ entries first; the loop only rewrites them, so
            // each must exist.
            gps.saveJewels();
            string[] names = { "red", "blue", "green", "yellow", "pink" };
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    RoundyBank rb = StateManager.Shared.Get<RoundyBank>("roundy_" + (i * 10 + j));
                    // Any letter other than r b g y p (such as '.') gives k = -1. That cell goes
                    // off the board at -1, -1 and takes the name red (names[0]).
                    int k = "rbgyp".IndexOf(rows[i][j]);
                    rb.jewels_row = k < 0 ? -1 : i;
                    rb.jewels_col = k < 0 ? -1 : j;
                    rb.jewName = rb.TextureName = names[Math.Max(k, 0)];
                }
            }
            // lastState Playing makes the continued game come back in play.
            Bank.lastState = GameState.Playing;
            gps.Navigate(new GamePlayScreen(), new NavigationParameter("isContinue", true));
            Frames(2);
            return (GamePlayScreen)Top;
        }

        /// <summary>The centre of a board cell (48 px squares under the top bar at y 137).</summary>
        public void TapCell(int row, int col)
        {
            // For example, row 2, column 3 is tapped at (168, 257).
            Tap(col * 48 + 24, 137 + row * 48 + 24);
        }

        public void Dispose()
        {
            // The process ends with the game: its song stops (the next game would otherwise take it for another app's music).
            MediaPlayer.Stop();
            Game.Dispose();
        }

        /// <summary>The labels (and buttons) of all the screen's layers, layer by layer in the order they were added.</summary>
        public static IEnumerable<Label> Labels(GameScreen screen)
        {
            var layers = (IEnumerable<Layer>)typeof(GameScreen).GetField("layers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            // ToList takes the labels as they are at this moment.
            return layers.SelectMany(l => l.Children).OfType<Label>().ToList();
        }

        /// <summary>The pieces on the game board by row and column (their texture names; null where empty).</summary>
        public string[,] Board()
        {
            object screen = Game.Screens.GetScreen("GamePlayScreen");
            Array jewels = (Array)typeof(GamePlayScreen).GetField("jewels_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            string[,] board = new string[10, 10];
            for (int r = 0; r < 10; r++)
            {
                for (int c = 0; c < 10; c++)
                {
                    object piece = jewels.GetValue(r, c);
                    board[r, c] = piece == null ? null : (string)piece.GetType().GetField("TextureName").GetValue(piece);
                }
            }
            return board;
        }

        /// <summary>No piece of the board is coming in, falling, moving or going.</summary>
        private bool BoardSettled()
        {
            object screen = Game.Screens.GetScreen("GamePlayScreen");
            foreach (object piece in (Array)typeof(GamePlayScreen).GetField("jewels_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen))
            {
                // A piece is at rest only in state Normal and when it is not disappearing.
                if (piece != null && (piece.GetType().GetField("state").GetValue(piece).ToString() != "Normal" || (bool)piece.GetType().GetField("isDispearing").GetValue(piece)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Steps until the game is in play, the score counted up and every piece at rest in its cell.</summary>
        public void Settle()
        {
            Until(() => Bank.state == GameState.Playing && Bank.scoreWillAdd == 0 && BoardSettled(), 300);
        }

        /// <summary>
        /// Once the board has settled, taps twice (select, then pop) on the lowest piece that has a neighbour of its colour
        /// on its right or above, and steps until the pop is over (the Undo button is enabled again, the score counted up).
        /// </summary>
        public void PopAGroup()
        {
            Until(BoardSettled, 300);
            string[,] board = Board();
            // The scan goes bottom row first, left to right. Checking right and up is enough, as
            // every pair has a lower or left member.
            for (int r = 9; r >= 0; r--)
            {
                for (int c = 0; c < 10; c++)
                {
                    if (board[r, c] != null && ((c < 9 && board[r, c] == board[r, c + 1]) || (r > 0 && board[r, c] == board[r - 1, c])))
                    {
                        Tap(c * 48 + 24, 137 + r * 48 + 24);
                        Tap(c * 48 + 24, 137 + r * 48 + 24);
                        Button undo = (Button)typeof(GamePlayScreen).GetField("UndoButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Screens.GetScreen("GamePlayScreen"));
                        // The pop is over once Undo is enabled again, the board is at rest and the
                        // score has counted up.
                        Until(() => undo.Enabled && BoardSettled() && PopStarGame.Current.variableBank.scoreWillAdd == 0, 300);
                        return;
                    }
                }
            }
            Assert.Fail("no group to pop");
        }
    }
}
