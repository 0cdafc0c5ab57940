/*
 * Checks that a game in progress survives leaving it in three ways: a pause of the Activity
 * followed by a restart on the same data folder, the pause menu's Menu entry, and a save in the
 * older layout that the game must migrate at launch. Each test records the board (texture names by
 * cell) and bank values first. It then goes through the menu's Continue and compares. A restart is
 * a second GameRun given the first run's DataFolder, so it reads the store the first one wrote.
 */
using System.Linq;
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class ContinueTests
    {
        private static VariableBank Bank
        {
            get { return PopStarGame.Current.variableBank; }
        }

        /// <summary>The menu's Continue: the level map closes by itself and the game comes back.</summary>
        private static void Continue(GameRun run, GameState state)
        {
            run.WaitFor<MenuScreen>();
            run.Frames(60);
            run.Tap(335, 540);
            run.WaitFor<GamePlayScreen>(300);
            // The expected state is passed in because a game saved with its Undo panel open comes
            // back in GameState.Undo, not Playing.
            run.Until(() => Bank.state == state, 60);
        }

        [Fact]
        public void AGameLeftWithItsUndoPanelOpenIsSavedAndContinuedAfterARestart()
        {
            string folder;
            string[,] board;
            int score, level, coins;
            using (var run = new GameRun())
            {
                run.PlayToBoard();
                run.PopAGroup();
                run.Tap(430, 680);
                run.Until(() => Bank.state == GameState.Undo, 30);
                board = run.Board();
                score = Bank.score;
                level = Bank.level;
                coins = Bank.coins;
                // The Activity is paused as when the app leaves the screen, which is where the
                // game is saved before this run ends.
                run.Activity.PerformPause();
                folder = run.DataFolder;
            }
            using (var run = new GameRun(folder))
            {
                Continue(run, GameState.Undo);
                Assert.Equal(board, run.Board());
                // The three values are compared as one array, so a mismatch shows all of them at
                // once.
                Assert.Equal(new[] { score, level, coins }, new[] { Bank.score, Bank.level, Bank.coins });
            }
        }

        [Fact]
        public void ThePauseMenusMenuSavesTheGameAndContinueBringsItBack()
        {
            using (var run = new GameRun())
            {
                run.PlayToBoard();
                run.PopAGroup();
                string[,] board = run.Board();
                int score = Bank.score;
                run.Back();
                run.WaitFor<PauseScreen>(30);
                run.Frames(30);
                // The pause menu's Menu entry. The same run then continues without a restart, so
                // the save alone must bring the board back.
                run.Tap(240, 482);
                Continue(run, GameState.Playing);
                Assert.Equal(board, run.Board());
                Assert.Equal(score, Bank.score);
            }
        }

        [Fact]
        public void AnOldSaveIsMigratedAtTheFirstLaunchAndContinued()
        {
            string folder;
            string[,] board;
            using (var run = new GameRun())
            {
                run.PlayToBoard();
                run.PopAGroup();
                board = run.Board();
                run.Activity.PerformPause();
                folder = run.DataFolder;
            }
            // The previous version's save: roundy_<n> by running index, no board position, "purple" roundies;
            // a popped roundy's cell, before others still on the board, has no entry.
            string colour = board[9, 0];
            var store = new StateManager("Shared");
            // The property pattern also fails on null, so a missing entry is skipped. First throws
            // if no index up to 99 holds a piece that is off show.
            int missing = Enumerable.Range(0, 100).First(i => store.Get<RoundyBank>("roundy_" + i) is { isOnShow: false });
            // A piece still on show must come after that index. Removing the entry then leaves a
            // gap before later pieces, which the loader must cope with.
            Assert.Contains(Enumerable.Range(missing, 100 - missing), i => store.Get<RoundyBank>("roundy_" + i) is { isOnShow: true });
            store.Remove("roundy_" + missing);
            for (int i = 0; i < 100; i++)
            {
                RoundyBank bank = store.Get<RoundyBank>("roundy_" + i);
                if (bank == null)
                {
                    continue;
                }
                // -1 for both: the older save held no board position.
                bank.jewels_row = bank.jewels_col = -1;
                if (bank.TextureName == colour)
                {
                    bank.TextureName = bank.jewName = "purple";
                }
            }
            // Without the flag the next launch takes this store for a save that has not yet been
            // migrated.
            store.Remove("RestoredFromPreviousVersion");
            // Written to the file now, because the next GameRun reads the store from disk.
            store.Save();
            for (int r = 0; r < 10; r++)
            {
                for (int c = 0; c < 10; c++)
                {
                    // The expected board after migration: every piece of that colour, wherever it
                    // sits, is "lpurple".
                    board[r, c] = board[r, c] == colour ? "lpurple" : board[r, c];
                }
            }
            using (var run = new GameRun(folder))
            {
                Continue(run, GameState.Playing);
                Assert.Equal(board, run.Board());
                // The migration leaves the flag set in the shared store.
                Assert.True(StateManager.Shared.Get<bool>("RestoredFromPreviousVersion"));
            }
        }
    }
}
