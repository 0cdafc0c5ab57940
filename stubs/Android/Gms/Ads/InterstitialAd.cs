// Stand-in for Google Mobile Ads (AdMob) Android.Gms.Ads.InterstitialAd and AdRequest: no advert is ever served, so none is ever loaded.
// Members: new InterstitialAd(Context); void LoadAd(AdRequest); bool IsLoaded { get; }; void Show(); new AdRequest.Builder().Build().
using System;

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(Android.Content.Context context)
        {
        }

        public bool IsLoaded
        {
            get { return false; }
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[Ads] interstitial requested: no advert to serve");
        }

        public void Show()
        {
            Console.WriteLine("[Ads] no interstitial loaded to show");
        }
    }
}
