using com.android.vending.billing;
using MelraRel.Android.GameFramework.XNA.Ad.Helpers;
using MelraRel.Android.GameFramework.XNA.GameCenter.Models;
using Microsoft.Xna.Framework;

namespace MelraRel.PopStar
{
    /// <summary>
    /// The game's Android Activity: Android creates it, and it creates and runs PopStarGame.
    /// </summary>
    public class BubbleActivity : AndroidGameActivity
    {
        private PopStarGame game;
        private IMarketBillingService billingService;

        /// <summary>The Activity has been paused and not resumed since.</summary>
        public bool isPaused { get; private set; }

        /// <summary>The interstitial advert has been shown since the launch.</summary>
        public bool isIsAdShown { get; set; }

        /// <summary>The Market billing service supports in-app purchases.</summary>
        public bool inAppsSupported { get; private set; }

        public global::Android.Media.AudioManager AudioManager
        {
            // Looked up from the system on every access rather than kept.
            get { return (global::Android.Media.AudioManager)GetSystemService(AudioService); }
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CreateGame().Run();
        }

        /// <summary>
        /// Binds the billing service, makes this the game's Activity and creates the game (OnCreate runs it; a test steps it).
        /// </summary>
        public PopStarGame CreateGame()
        {
            billingService = new MarketBillingService();
            var request = new global::Android.OS.Bundle();
            request.PutString("BILLING_REQUEST", "CHECK_BILLING_SUPPORTED");
            // In-app purchases count as supported only when the check request answers ResultOk;
            // any other code leaves them off.
            inAppsSupported = billingService.SendBillingRequest(request).GetInt("RESPONSE_CODE") == MarketBillingService.ResultOk;

            // Set before the game is created; createinterstitialad later builds its advert on this
            // static Activity.
            Game.Activity = this;
            game = new PopStarGame();
            return game;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Set after the base call, so isPaused only turns true once Android has finished
            // pausing.
            isPaused = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            isPaused = false;
        }

        /// <summary>
        /// Buys a product ("com.aeroundypop.coin.480"); a paid purchase is delivered to the game.
        /// </summary>
        public void buyItem(string productId)
        {
            var request = new global::Android.OS.Bundle();
            request.PutString("BILLING_REQUEST", "REQUEST_PURCHASE");
            request.PutString("ITEM_ID", productId);
            // The product reaches the game only when the purchase request answers ResultOk. This
            // needs CreateGame to have run first, because billingService and game are set there.
            if (billingService.SendBillingRequest(request).GetInt("RESPONSE_CODE") == MarketBillingService.ResultOk)
            {
                game.OnPropertyUsed(new PurchasedProperty { Name = productId });
            }
        }

        /// <summary>
        /// Asks for an interstitial advert; the game shows it through AdmobHelper once it has loaded.
        /// </summary>
        public static void createinterstitialad()
        {
            var interstitialAd = new global::Android.Gms.Ads.InterstitialAd(Game.Activity);
            interstitialAd.LoadAd(new global::Android.Gms.Ads.AdRequest.Builder().Build());
            // Handed to AdmobHelper as soon as loading starts, before the advert has finished
            // loading.
            AdmobHelper.InterstitialAd = interstitialAd;
        }
    }
}
