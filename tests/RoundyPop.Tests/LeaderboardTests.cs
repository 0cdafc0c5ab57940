/*
 * Checks the local leaderboard screen and its submit button over two game runs that share one data
 * folder. The first run only stores three scores for the first mode. The second run opens the
 * board from the menu, checks the order of the scores and submits. It then reads the result from
 * highscores.json under RoundyPopServer in that folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA.AEHighScore;
using MelraRel.PopStar;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RoundyPop.Tests
{
    public class LeaderboardTests
    {
        [Fact]
        public void TheLeaderboardListsTheStoredScoresBestFirstAndItsSubmitReachesTheServer()
        {
            string folder;
            using (var first = new GameRun())
            {
                folder = first.DataFolder;
                GameMode mode = first.Game.GameModes[0];
                var store = new StateManager("__AELeaderBoard");
                // The scores are stored out of order (1200, 5300, 800), so the order on screen can
                // only come from sorting them best first.
                store.Set("History_" + mode.ModeName, new List<GameData>
                {
                    new GameData { Mode = mode, Score = 1200, Nickname = "Ann" },
                    new GameData { Mode = mode, Score = 5300, Nickname = "Bob" },
                    new GameData { Mode = mode, Score = 800, Nickname = "Cy" }
                });
                store.Save();
            }

            using (var run = new GameRun(folder))
            {
                run.WaitFor<MenuScreen>();
                run.Game.variableBank.highestScore = 5300;
                run.Game.variableBank.level = 7;
                run.Tap(70, 680);
                HighScoreScreen screen = run.WaitFor<HighScoreScreen>();
                string[] names = { "Ann", "Bob", "Cy" };
                // The labels are filtered to the three names and keep their screen order. Bob,
                // Ann, Cy therefore means 5300, 1200, 800.
                Assert.Equal(new[] { "Bob", "Ann", "Cy" }, GameRun.Labels(screen).Select(l => l.Text).Where(names.Contains));

                run.Tap(240, 750);
                Assert.True(GameRun.Labels(screen).Single(l => l.Text == "Submitted").Visible);
                JArray server = JArray.Parse(File.ReadAllText(Path.Combine(folder, "RoundyPopServer", "highscores.json")));
                // The server gets the two values set on the bank above, 5300 and level 7, one
                // entry per mode, and none of the stored history.
                Assert.Equal(new[] { "AERoundyPOP_Score_Android 5300", "AERoundyPOP_Level_Android 7" },
                    server.Select(e => e["ModeName"] + " " + e["Score"]));

                run.Back();
                run.WaitFor<MenuScreen>(60);
            }
        }
    }
}
