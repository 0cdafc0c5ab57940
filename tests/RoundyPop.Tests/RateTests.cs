/*
 * Checks the rate prompt. The menu button at (270, 205) opens RateCoinScreen. Its confirm button
 * puts the store link on console output, adds 100 coins and stores RatedUs in Shared. Once rated,
 * the same menu button only puts out the link. The second test seeds LaunchCount at 3 and restarts
 * the game on one data folder three times. It expects the menu to bring up the prompt by itself on
 * the fifth launch only.
 */
using System;
using System.IO;
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class RateTests
    {
        private const string StoreLink = "market://details?id=com.example.games.roundypop";

        [Fact]
        public void RateUsGivesTheHundredCoinsOnceThenOnlyOpensTheStoreLink()
        {
            // Console output is redirected to catch the link. The finally block restores it even
            // when an assert fails.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (var run = new GameRun())
                {
                    run.WaitFor<MenuScreen>();
                    int coins = run.Game.variableBank.coins;
                    run.Tap(270, 205);
                    run.WaitFor<RateCoinScreen>();
                    run.Frames(30);
                    run.Tap(170, 455);
                    run.WaitFor<MenuScreen>(120);
                    Assert.Contains(StoreLink, output.ToString());
                    Assert.Equal(coins + 100, run.Game.variableBank.coins);
                    Assert.True(new StateManager("Shared").Get<bool>("RatedUs"));

                    // Cleared so the next check sees only what the second tap writes.
                    output.GetStringBuilder().Clear();
                    run.Tap(270, 205);
                    run.Until(() => output.ToString().Contains(StoreLink), 200);
                    Assert.IsType<MenuScreen>(run.Top);
                    Assert.Equal(coins + 100, run.Game.variableBank.coins);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void TheMenuPromptsToRateByItselfOnTheFifthLaunchOnly()
        {
            // This run only provides a data folder. LaunchCount is seeded after it is disposed, so
            // the three runs below are launches 4, 5 and 6 as the loop counts them.
            var run = new GameRun();
            string folder = run.DataFolder;
            run.Dispose();
            var service = new StateManager("__GameService");
            service.Set("LaunchCount", 3);
            service.Save();

            for (int launch = 4; launch <= 6; launch++)
            {
                using (run = new GameRun(folder))
                {
                    // Waits for either screen, since only launch 5 shows the prompt. The extra 5
                    // frames let the menu open it there before the checks.
                    run.Until(() => run.Top is MenuScreen || run.Top is RateCoinScreen);
                    run.Frames(5);
                    if (launch == 5)
                    {
                        run.WaitFor<RateCoinScreen>(1);
                        run.Back();
                        run.WaitFor<MenuScreen>(120);
                    }
                    else
                    {
                        Assert.IsType<MenuScreen>(run.Top);
                    }
                }
            }
        }
    }
}
