/*
 * Checks the two paid tools on the board. Undo at (428, 680), confirmed at (304, 418), costs 10
 * coins and restores the board with a score of 0. The bomb at (331, 684) costs 5 coins and removes
 * one roundy without scoring. With only 3 coins, the bomb opens CoinNotEnoughScreen and leaves
 * coins, board and steps unchanged.
 */
using System.Linq;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class UndoBombTests
    {
        [Fact]
        public void UndoTakesItsCoinsAndBringsBackTheBoardAndScore()
        {
            using (var run = new GameRun())
            {
                Level.Start(run);
                VariableBank bank = PopStarGame.Current.variableBank;
                string board = Level.Board(run);
                int coins = bank.coins;
                run.PopAGroup();
                Assert.True(bank.score > 0);

                run.Tap(428, 680);
                Assert.Equal(GameState.Undo, bank.state);
                // Confirming the undo leads to the achievement screen. It is closed with back and
                // the board is settled before the comparison.
                run.Tap(304, 418);
                run.WaitFor<AchievementScreen>(300);
                run.Back();
                run.Settle();
                Assert.Equal(board, Level.Board(run));
                Assert.Equal(0, bank.score);
                Assert.Equal(coins - 10, bank.coins);
            }
        }

        [Fact]
        public void TheBombRemovesOneRoundyForItsPriceAndNoPoints()
        {
            using (var run = new GameRun())
            {
                Level.Start(run);
                VariableBank bank = PopStarGame.Current.variableBank;
                int coins = bank.coins;

                run.Tap(331, 684);
                Assert.True(bank.isBomb);
                run.TapCell(5, 5);
                // The bomb counts as one step, so steps reaching 1 shows that it went off.
                run.Until(() => bank.steps == 1);
                run.Settle();
                // A full 10x10 board less one: 99 cells that are not "-" means exactly one roundy
                // was removed.
                Assert.Equal(99, Level.Board(run).Split(',').Count(c => c != "-"));
                Assert.Equal(coins - 5, bank.coins);
                Assert.Equal(0, bank.score);
                Assert.False(bank.isBomb);
            }
        }

        [Fact]
        public void TooFewCoinsForTheBombPopTheCoinNotEnoughScreenWithoutCharging()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen play = Level.Start(run);
                VariableBank bank = PopStarGame.Current.variableBank;
                // 3 is below the bomb's price of 5 seen in the test above.
                bank.coins = 3;
                string board = Level.Board(run);

                run.Tap(331, 684);
                run.TapCell(5, 5);
                run.WaitFor<CoinNotEnoughScreen>(30);
                Assert.Equal(3, bank.coins);
                run.Back();
                Assert.Same(play, run.WaitFor<GamePlayScreen>(60));
                // Frames run after the return, so any late charge or pop would show in the checks
                // below.
                run.Frames(30);
                Assert.Equal(board, Level.Board(run));
                Assert.Equal(3, bank.coins);
                Assert.Equal(0, bank.steps);
            }
        }
    }
}
