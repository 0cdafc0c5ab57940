/*
 * Checks buying coins. The menu's shop button at (420, 680) opens IAPPaymentScreen. A tap on the
 * pack at (410, 195) credits nothing unless MarketBillingService.PayNextPurchase was called before
 * it. A paid pack adds 480 to coins and historyCoins and is saved in Shared.
 */
using com.android.vending.billing;
using MelraRel.Android.GameFramework;
using MelraRel.PopStar;
using Xunit;

namespace RoundyPop.Tests
{
    public class ShopTests
    {
        [Fact]
        public void AnUnpaidPurchaseCreditsNothingAndAPaidOneCreditsItsPack()
        {
            using (var run = new GameRun())
            {
                run.WaitFor<MenuScreen>();
                int coins = run.Game.variableBank.coins;
                int history = run.Game.variableBank.historyCoins;
                run.Tap(420, 680);
                IAPPaymentScreen shop = run.WaitFor<IAPPaymentScreen>();
                run.Frames(10);

                run.Tap(410, 195);
                Assert.Equal(coins, run.Game.variableBank.coins);
                Assert.Same(shop, run.Top);

                // Marks the next purchase as paid. The tap above came before this call and
                // credited nothing.
                MarketBillingService.PayNextPurchase();
                run.Tap(410, 195);
                Assert.Equal(coins + 480, run.Game.variableBank.coins);
                Assert.Equal(history + 480, run.Game.variableBank.historyCoins);
                // Read back through a new StateManager, so the credit must already have been
                // saved, not only held in memory.
                Assert.Equal(coins + 480, new StateManager("Shared").Get<VariableBank>("variableBank").coins);

                run.Back();
                run.WaitFor<MenuScreen>(60);
            }
        }

        [Fact]
        public void APaidProductIdThatIsNotOfFourPartsCreditsNothing()
        {
            using (var run = new GameRun())
            {
                int coins = run.Game.variableBank.coins;
                MarketBillingService.PayNextPurchase();
                // This id has three dot-separated parts, not four. Even when paid, it adds no
                // coins.
                run.Activity.buyItem("com.aeroundypop.480");
                Assert.Equal(coins, run.Game.variableBank.coins);
            }
        }
    }
}
