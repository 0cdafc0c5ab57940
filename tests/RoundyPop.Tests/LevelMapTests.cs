using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class LevelMapTests
    {
        [Fact]
        public void TheLevelButtonOpensTheMapOverThePausedBoardAndPassingLevel49PlaysTheCageOnTheWayTo50()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen board = run.PlayToBoard();
                run.Bank.level = 49;
                run.Bank.score = 300000;
                run.Bank.achi_left_1 = run.Bank.achi_pass_in_one_minute = run.Bank.achi_pass_in_half_minute = true;
                GamePlayScreen gps = run.SetBoard(board,
                    "..........", "..........", "..........", "..........", "..........",
                    "..........", "..........", "..........", "..........", "rrb.......");
                run.Tap(80, 46);
                run.WaitFor<StepScreen>(30);
                Assert.Equal(GameState.Pause, run.Bank.state);
                run.Frames(60);
                run.Back();
                Assert.Same(gps, run.WaitFor<GamePlayScreen>(30));
                Assert.Equal(GameState.Playing, run.Bank.state);

                run.TapCell(9, 0);
                run.TapCell(9, 0);
                run.WaitFor<StepScreen>(600);
                Assert.Equal(new object[] { GameState.ShowAnime, 50 }, new object[] { run.Bank.state, run.Bank.level });
                run.Until(() => run.Top.Name == "NewLevelLayerScreen", 900);
                Assert.Equal(50, run.Bank.level);
            }
        }
    }
}
