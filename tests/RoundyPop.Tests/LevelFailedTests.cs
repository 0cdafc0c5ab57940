using System.IO;
using System.Linq;
using System.Threading;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA.AEHighScore;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class LevelFailedTests
    {
        [Fact]
        public void SaveMeTakesTheCoinsAndReplaysTheSameBoardWithoutItsPoints()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen play = Level.Start(run);
                VariableBank bank = PopStarGame.Current.variableBank;
                string board = Level.Board(run);
                run.PopAGroup();
                Assert.NotEqual(board, Level.Board(run));
                // Points from this level are left out, because Save Me must put the score back to
                // what it was before the level.
                int coins = bank.coins, score = bank.score - bank.scoreLevel;
                Level.Fail(run, play);

                // Save Me costs 100 coins. It keeps level 1 and restores the board as it was
                // before the pop.
                run.Tap(237, 385);
                run.Until(() => bank.state == GameState.Playing, 300);
                Assert.Equal(coins - 100, bank.coins);
                Assert.Equal(score, bank.score);
                Assert.Equal(1, bank.level);
                Assert.Equal(board, Level.Board(run));
            }
        }

        [Fact]
        public void SkipEndsTheGameAndTheGameOverPanelSavesTheScoreToTheLocalLeaderboard()
        {
            using (var run = new GameRun())
            {
                GamePlayScreen play = Level.Start(run);
                VariableBank bank = PopStarGame.Current.variableBank;
                run.PopAGroup();
                int score = bank.score;
                Level.Fail(run, play);

                run.Tap(357, 236);
                run.WaitFor<GameoverScreen>(900);
                Assert.Equal(GameState.GameOver, bank.state);
                Assert.Equal(score, bank.highestScore);
                GameData best = Leaderboard.Current.GetHighest(PopStarGame.Current.GameModes[0]);
                Assert.Equal(score, best.Score);
                Assert.Equal("Player1", best.Nickname);
                // The second mode's latest entry is the level reached, 1.
                Assert.Equal(1, Leaderboard.Current.GetLatest(PopStarGame.Current.GameModes[1]).Score);

                // the store can't be written (a folder stands in the place of its file): the name dialog saves once and play goes on
                run.Frames(120);
                string file = Path.Combine(run.DataFolder, "RoundyPop", "Shared.json");
                File.Delete(file);
                Directory.CreateDirectory(file);
                bool stuck = false;
                // If the tap blocks for 10 seconds, the timer flags it and removes the folder so
                // the save can finish and the tap can return.
                using (new Timer(_ => { stuck = true; Directory.Delete(file); }, null, 10000, Timeout.Infinite))
                {
                    run.Tap(240, 511);
                }
                Assert.False(stuck);
                // This is only reached when the timer did not fire, so the folder is still there.
                Directory.Delete(file);
            }
        }
    }

    /// <summary>Reaching and reading a level: the board is 10x10 roundies of 48 px from y=137.</summary>
    internal static class Level
    {
        public static GamePlayScreen Start(GameRun run)
        {
            GamePlayScreen play = run.PlayToBoard();
            run.Settle();
            return play;
        }

        /// <summary>The colours on the board, row by row ("-" for an empty cell).</summary>
        public static string Board(GameRun run)
        {
            // The cells are flattened row by row, so a full board gives 100 entries and a missing
            // roundy shows as "-".
            return string.Join(",", run.Board().Cast<string>().Select(name => name ?? "-"));
        }

        /// <summary>Ends the level below its target as the game does when no group is left, and waits for the Save Me panel.</summary>
        public static void Fail(GameRun run, GamePlayScreen play)
        {
            VariableBank bank = PopStarGame.Current.variableBank;
            bank.maskAlpha = 1.0f;
            bank.state = GameState.ToSaveMe;
            // Both flags are cleared so the panel is handled as a new Save Me, not one already
            // answered or cancelled.
            bank.IsSaveMeHandled = false;
            bank.IsCanceled = false;
            bank.effectKeepTime = 0;
            play.setSaveMeLabelInfo();
            // The panel counts as open only once it is in place and has been held past 500.
            run.Until(() => bank.isOnPosition && bank.holdTime > 500, 120);
        }
    }
}
