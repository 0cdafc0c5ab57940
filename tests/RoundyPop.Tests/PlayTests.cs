/*
 * Plays one hand-made level and checks each result: selecting and reselecting groups, popping one,
 * score, coins, the stored jewel cells and the end-of-level bonus.
 */
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class PlayTests
    {
        [Fact]
        public void AGroupPopsWithScoreCoinsFallAndShiftAndTheLastOneEndsTheLevelWithTheBonus()
        {
            using (var run = new GameRun())
            {
                // Rows run top to bottom. The eight reds at (6,1), (7,1), (8,1) and (9,1..5) form
                // one group worth 320. After them, four roundies are left.
                GamePlayScreen gps = run.SetBoard(run.PlayToBoard(),
                    "..........", "..........", "..........", "..........", "..........",
                    "..........", ".r........", ".r........", "grb..g....", "yrrrrr....");
                run.Bank.achi_pass_stage_1 = run.Bank.achi_pass_in_one_minute = run.Bank.achi_pass_in_half_minute = true;
                Assert.Equal(200, run.Bank.coins);
                run.TapCell(9, 3);
                run.TapCell(8, 0);
                // The taps select the reds, then the single green, then the reds again. Only the
                // fourth tap, on the group already selected, pops it and counts a step.
                run.TapCell(9, 3);
                Assert.Equal(0, run.Bank.steps);
                run.TapCell(9, 3);
                Assert.Equal(1, run.Bank.steps);
                run.Until(() => run.Bank.IsHandledClear, 300);
                Assert.Equal(320, run.Bank.score + run.Bank.scoreWillAdd);
                Assert.Equal(205, run.Bank.coins);
                gps.saveJewels();
                RoundyBank blue = StateManager.Shared.Get<RoundyBank>("roundy_82");
                RoundyBank green = StateManager.Shared.Get<RoundyBank>("roundy_85");
                // Once column 2's red is gone, the blue falls from (8,2) to row 9. Emptied column
                // 1 then shifts it to (9,1). The green falls from (8,5) and moves past the emptied
                // columns 3 and 4 to (9,2).
                Assert.Equal(new[] { 9, 1, 9, 2 }, new[] { blue.jewels_row, blue.jewels_col, green.jewels_row, green.jewels_col });
                run.Until(() => run.Top.Name == "NewLevelLayerScreen", 600);
                // The bonus 2000 - 20 * 4 * 4 counts the four roundies left.
                Assert.Equal(new[] { 2, 320 + 2000 - 20 * 4 * 4 }, new[] { run.Bank.level, run.Bank.score });
            }
        }
    }
}
