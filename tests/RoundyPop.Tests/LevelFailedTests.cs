using System;
using System.Linq;
using System.Reflection;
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
                string board = Level.Board(play);
                run.PopAGroup();
                Assert.NotEqual(board, Level.Board(play));
                int coins = bank.coins, score = bank.score - bank.scoreLevel;
                Level.Fail(run, play);

                run.Tap(237, 385);
                run.Until(() => bank.state == GameState.Playing, 300);
                Assert.Equal(coins - 100, bank.coins);
                Assert.Equal(score, bank.score);
                Assert.Equal(1, bank.level);
                Assert.Equal(board, Level.Board(play));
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
                Assert.Equal(1, Leaderboard.Current.GetLatest(PopStarGame.Current.GameModes[1]).Score);
            }
        }
    }

    /// <summary>Reaching and reading a level: the board is 10x10 roundies of 48 px from y=137.</summary>
    internal static class Level
    {
        public static GamePlayScreen Start(GameRun run)
        {
            GamePlayScreen play = run.PlayToBoard();
            Settle(run, play);
            return play;
        }

        /// <summary>The board's roundies (the game's internal RoundySprite), [row, col].</summary>
        public static object[,] Jewels(GamePlayScreen play)
        {
            Array a = (Array)typeof(GamePlayScreen).GetField("jewels_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(play);
            object[,] j = new object[10, 10];
            for (int row = 0; row < 10; row++)
            {
                for (int col = 0; col < 10; col++)
                {
                    j[row, col] = a.GetValue(row, col);
                }
            }
            return j;
        }

        public static object Field(object roundy, string name)
        {
            return roundy.GetType().GetField(name).GetValue(roundy);
        }

        /// <summary>The colours on the board, row by row ("-" for an empty cell).</summary>
        public static string Board(GamePlayScreen play)
        {
            return string.Join(",", Jewels(play).Cast<object>().Select(r => r == null ? "-" : (string)Field(r, "jewName")));
        }

        /// <summary>Waits until the game is in play with every roundy at rest in its cell.</summary>
        public static void Settle(GameRun run, GamePlayScreen play)
        {
            run.Until(() => PopStarGame.Current.variableBank.state == GameState.Playing
                && PopStarGame.Current.variableBank.scoreWillAdd == 0
                && Jewels(play).Cast<object>().All(r => r == null || ((int)Field(r, "state") == 1 && !(bool)Field(r, "isDispearing"))), 300);
        }

        /// <summary>Ends the level below its target as the game does when no group is left, and waits for the Save Me panel.</summary>
        public static void Fail(GameRun run, GamePlayScreen play)
        {
            VariableBank bank = PopStarGame.Current.variableBank;
            bank.maskAlpha = 1.0f;
            bank.state = GameState.ToSaveMe;
            bank.IsSaveMeHandled = false;
            bank.IsCanceled = false;
            bank.effectKeepTime = 0;
            play.setSaveMeLabelInfo();
            run.Until(() => bank.isOnPosition && bank.holdTime > 500, 120);
        }
    }
}
