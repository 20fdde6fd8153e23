// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service this machine can't
// reach: no network. LoadAd loads; Show prints one line naming the ad; an interstitial is then
// closed at once, as when the player closes it; Destroy unloads, and a banner prints that it is gone.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (loaded)
                Console.WriteLine("Ad: banner " + adUnitId);
        }

        public void Destroy()
        {
            if (loaded)
                Console.WriteLine("Ad: removed banner " + adUnitId);
            loaded = false;
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("Ad: interstitial " + adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }
}
