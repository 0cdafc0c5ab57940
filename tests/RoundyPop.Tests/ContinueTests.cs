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

        /// <summary>Play on a fresh install: the help screen comes first, and back from it starts the game.</summary>
        private static void StartGame(GameRun run)
        {
            run.WaitFor<MenuScreen>();
            run.Frames(60);
            run.Tap(240, 540);
            run.WaitFor<HelpScreen>(60);
            run.Back();
            run.WaitFor<GamePlayScreen>(60);
            run.Until(() => Bank.state == GameState.Playing, 300);
        }

        /// <summary>The menu's Continue: the level map closes by itself and the game comes back.</summary>
        private static void Continue(GameRun run, GameState state)
        {
            run.WaitFor<MenuScreen>();
            run.Frames(60);
            run.Tap(335, 540);
            run.WaitFor<GamePlayScreen>(300);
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
                StartGame(run);
                run.PopAGroup();
                run.Tap(430, 680);
                run.Until(() => Bank.state == GameState.Undo, 30);
                board = run.Board();
                score = Bank.score;
                level = Bank.level;
                coins = Bank.coins;
                run.Activity.PerformPause();
                folder = run.DataFolder;
            }
            using (var run = new GameRun(folder))
            {
                Continue(run, GameState.Undo);
                Assert.Equal(board, run.Board());
                Assert.Equal(new[] { score, level, coins }, new[] { Bank.score, Bank.level, Bank.coins });
            }
        }

        [Fact]
        public void ThePauseMenusMenuSavesTheGameAndContinueBringsItBack()
        {
            using (var run = new GameRun())
            {
                StartGame(run);
                run.PopAGroup();
                string[,] board = run.Board();
                int score = Bank.score;
                run.Back();
                run.WaitFor<PauseScreen>(30);
                run.Frames(30);
                run.Tap(240, 482);
                Continue(run, GameState.Playing);
                Assert.Equal(board, run.Board());
                Assert.Equal(score, Bank.score);
            }
        }
    }
}
