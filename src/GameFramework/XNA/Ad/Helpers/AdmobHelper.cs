using Android.Gms.Ads;

namespace MelraRel.Android.GameFramework.XNA.Ad.Helpers
{
    /// <summary>
    /// The game's interstitial advert (AdMob): the activity loads one into InterstitialAd, the game shows it
    /// when it is ready.
    /// </summary>
    public static class AdmobHelper
    {
        /// <summary>
        /// The interstitial advert the activity has asked for, or null.
        /// </summary>
        public static InterstitialAd InterstitialAd { get; set; }

        /// <summary>
        /// An advert has loaded and can be shown.
        /// </summary>
        public static bool IsAdIsReady()
        {
            return InterstitialAd != null && InterstitialAd.IsLoaded;
        }

        public static void showIsAd()
        {
            InterstitialAd.Show();
        }
    }
}
