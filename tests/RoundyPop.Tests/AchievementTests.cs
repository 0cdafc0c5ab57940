/*
 * Drives the real game through GameRun to check two achievement rules: the first undo brings the
 * achievement screen only once, and a met achievement's 5 coins are claimed only once from the
 * list. Each test sets fields of the shared VariableBank directly to put the game in the state it
 * needs, then checks the screens and the coin count.
 */
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class AchievementTests
    {
        private static VariableBank Bank
        {
            get { return PopStarGame.Current.variableBank; }
        }

        /// <summary>Pops a group, opens the Undo panel and says OK; steps until the undo is over.</summary>
        private static void Undo(GameRun run)
        {
            run.PopAGroup();
            run.Tap(430, 680);
            // The tap at (430, 680) opens the Undo panel. The state is waited on, so the OK tap
            // does not come before the panel is up.
            run.Until(() => Bank.state == GameState.Undo, 30);
            run.Frames(30);
            run.Tap(304, 418);
            run.Until(() => Bank.state != GameState.Undo, 120);
            run.Frames(10);
        }

        [Fact]
        public void TheFirstUndoPopsItsAchievementOnce()
        {
            using (var run = new GameRun())
            {
                run.PlayToBoard();
                Undo(run);
                run.WaitFor<AchievementScreen>(10);
                Assert.Equal(AchievementScreen.UNDO_1, Bank.achievementType);
                run.Frames(10);
                run.Back();
                run.WaitFor<GamePlayScreen>(30);
                Assert.Equal(GameState.Playing, Bank.state);

                // The total undo count is set back to zero, so by the counter alone the next undo
                // would be the first again. The screen on top must still be the game, which shows
                // the achievement is not shown a second time.
                Bank.undoTimesAll = 0;
                Undo(run);
                Assert.IsType<GamePlayScreen>(run.Top);
            }
        }

        [Fact]
        public void AMetAchievementsCoinsAreClaimedOnceFromTheList()
        {
            using (var run = new GameRun())
            {
                run.WaitFor<MenuScreen>();
                run.Frames(60);
                // Marks the stage achievement as met without playing a level, so its reward is
                // waiting in the list.
                Bank.achi_pass_stage_1 = true;
                int coins = Bank.coins;
                for (int i = 0; i < 2; i++)
                {
                    run.Tap(189, 683);
                    run.WaitFor<AchievementListScreen>(30);
                    run.Frames(10);
                    // Two taps on the same row: claiming twice in one visit must still add only 5
                    // coins.
                    run.Tap(400, 189);
                    run.Tap(400, 189);
                    run.Back();
                    run.WaitFor<MenuScreen>(30);
                    // The expected value is taken from before the loop. So on the second pass,
                    // reopening the list must leave the coins at coins + 5 and claim nothing more.
                    Assert.Equal(coins + 5, Bank.coins);
                }
            }
        }
    }
}
