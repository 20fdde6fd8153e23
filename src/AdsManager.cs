using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Survives scene loads. On each load a duplicate tagged AdsManager may appear; the copy that is
/// not the kept instance passes the load count on and destroys itself.
/// </summary>
public class AdsManager : MonoBehaviour
{
    string appId = "YOUR_BANNER_AD_UNIT_ID";
    string InsterstialappID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private BannerView bannerView;
    private InterstitialAd interstitial;
    public int Times;
    GameObject Clone;
    public bool VendoPropaganda;
    // The instance that survives scene loads: the first one awake. A tag search may return either copy.
    public static GameObject Kept;

    ControladorGeral ControladorG;

    private void Awake()
    {
        if (Kept == null)
            Kept = this.gameObject;
    }

    private void Start()
    {
        ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();

        DestroyClone();

        if (Times == 1)
        {
            DestroyClone();
        }

        DontDestroyOnLoad(this.gameObject);

    }

    /// <summary>
    /// The kept instance receives the Times increment; any other copy destroys itself.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Clone = Kept;
        if (Clone != this.gameObject)
        {
            Clone.GetComponent<AdsManager>().Times++;
            Clone.GetComponent<AdsManager>().DestroyClone();
            Destroy(this.gameObject);

        }
    }

    public void DestroyClone()
    {
        Clone = Kept;

        // Times counts scene loads. From 4 up, the banner is torn down and the count is reset to
        // 1, so the check below requests fresh ads. Loads 2 and 3 keep the current banner.
        if(Times >= 4)
        {
            DestroyAd();
            Times = 1;
        }

        if (Times == 1)
        {
            RequestNewAd();
            ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();
            // Points the game controller at the kept instance, so calls reach the manager that
            // stays alive.
            ControladorG.ADSM = Clone.GetComponent<AdsManager>();
        }
    }

    private void RequestNewAd()
    {
        appId = "YOUR_BANNER_AD_UNIT_ID";
        InsterstialappID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        MobileAds.Initialize(appId);
        RequestBanner();
        RequestInsterstitial();
    }

    private void RequestBanner()
    {
        if (this.bannerView != null)
            DestroyAd();
        this.bannerView = new BannerView(appId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        if (request != null)
        {
            //// Load the banner with the request.
            this.bannerView.LoadAd(request);
            this.bannerView.Show();
        }
    }

    public void RequestInsterstitial()
    {

        if (this.interstitial != null)
            this.interstitial.Destroy();
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(InsterstialappID);

        // Load the interstitial with the request.
        this.interstitial.LoadAd(this.CreateAdRequest());

        // After the ad is closed, the flag is cleared and this interstitial is destroyed. Another
        // is requested only when Times is back at 1.
        this.interstitial.OnAdClosed += Interstitial_OnAdClosed;

    }

    public void DestroyAd()
    {
      
        this.bannerView.Destroy();

    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .Build();
    }

    public void ShowInsterstitial()
    {
        // Set only when an ad is shown; closing it clears the flag.
        if (this.interstitial.IsLoaded())
        {
            VendoPropaganda = true;
            this.interstitial.Show();
            Debug.Log("Showing interstitial.");
        }
    }

    private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        VendoPropaganda = false;
        this.interstitial.Destroy();
    }
}
