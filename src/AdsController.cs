/*
 * Drives the game's ads: an AdMob banner, interstitial and rewarded video, plus a cross-promotion
 * banner and a dialog ad whose textures come from ImageDownloader. Awake publishes the instance
 * and takes the rewarded-video singleton, so other components can subscribe to it in their Start.
 * Update counts down the cross banner's timer, which lives on the downloader. It also opens the
 * dialog ad once the downloader flags its images ready while the welcome screen is showing.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class AdsController : MonoBehaviour
{
    public static AdsController instance = null;
    public bool firstbannerQuery, prebannerQuery;
    public float bannerheight = 50f;
    public float bannerheightForios;
    public bool hasDeviceNotch;
    public RewardBasedVideoAd rewardBasedVideo;
    public BannerView bannerView;
    public RawImage CrossBannerImage;
    public GameObject DialogAdPanel;
    public RawImage DialogMainImage, DialogYesImage, DialogNoImage;

    private const string BannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
    private const string InterstitialUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private const string RewardedUnitId = "YOUR_ADMOB_REWARDED_UNIT_ID";
    private InterstitialAd interstitial;
    private GameManager.Screens currentScreen;

    void Awake()
    {
        instance = this;
        // Tall screens count as notched: 2340x1080 gives about 2.17 and qualifies, while 1920x1080
        // gives about 1.78 and does not.
        hasDeviceNotch = (float)Screen.height / Screen.width > 2f;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
    }

    void Start()
    {
        // Each closed rewarded video triggers a fresh request, so one is loading for the next
        // show. The next line makes the first request.
        rewardBasedVideo.OnAdClosed += (sender, args) => rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedUnitId);
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), RewardedUnitId);
        interstitial = new InterstitialAd(InterstitialUnitId);
        interstitial.OnAdClosed += (sender, args) => interstitial.LoadAd(new AdRequest.Builder().Build());
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    void Update()
    {
        ImageDownloader downloader = ImageDownloader.instance;
        if (downloader == null)
        {
            return;
        }
        // Because && short-circuits, the countdown only advances while the cross banner is
        // visible. Reaching zero rotates to the next texture.
        if (CrossBannerImage.gameObject.activeSelf && (downloader.bannerDurationCounter -= Time.deltaTime) <= 0f)
        {
            ShowNextCrossBanner();
        }
        if (downloader.isReadyToSetDialogImages && GameManager.instance.ActiveScreen == GameManager.Screens.WelcomeScreen)
        {
            // The flag is cleared before the ads-removed check, so each ready signal is handled
            // once even when no dialog opens.
            downloader.isReadyToSetDialogImages = false;
            if (!GameDataController.instance.isAdsRemoved())
            {
                OpenDialogAdsPanel();
            }
        }
    }

    public void ShowAdmobBanner()
    {
        // The banner view is created and requested on the first call only; later calls just show
        // it again.
        if (bannerView == null)
        {
            bannerView = new BannerView(BannerUnitId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        bannerView.Show();
        ImageDownloader downloader = ImageDownloader.instance;
        // The cross banner is switched on only when the downloader has images, has at least one
        // banner, and the banner isn't already showing. Its first texture is picked at once.
        if (downloader != null && downloader.isReadyToSetImages && downloader.bannerCount > 0 && !CrossBannerImage.gameObject.activeSelf)
        {
            CrossBannerImage.gameObject.SetActive(true);
            ShowNextCrossBanner();
        }
    }

    public void CloseAdmobBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
        CloseCrossBannerAds();
    }

    public void ShowInterstitialAds()
    {
        interstitial.Show();
    }

    private void ShowNextCrossBanner()
    {
        ImageDownloader.instance.changeBanner();
        CrossBannerImage.texture = ImageDownloader.instance.activeTexture;
    }

    public void CloseCrossBannerAds()
    {
        CrossBannerImage.gameObject.SetActive(false);
    }

    public void OpenCrossBannerLink()
    {
        SoundManager.instance.PlayButtonClick();
        Application.OpenURL(ImageDownloader.instance.GooglePlayOrAppStoreLink);
    }

    private void OpenDialogAdsPanel()
    {
        ImageDownloader downloader = ImageDownloader.instance;
        DialogMainImage.texture = downloader.promoteMain;
        DialogYesImage.texture = downloader.promoteYes;
        DialogNoImage.texture = downloader.promoteCancel;
        SoundManager.instance.PlaySoundFx("pop");
        // The screen that Open replaced is kept so CloseDialogAdsPanel can restore it.
        currentScreen = PopupPanel.Open(DialogAdPanel, GameManager.Screens.DialogAdPanel);
    }

    public void OpenDialogAdLink()
    {
        Application.OpenURL(ImageDownloader.instance.GooglePlayOrAppStoreLinkForDialog);
        CloseDialogAdsPanel();
    }

    public void CloseDialogAdsPanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(DialogAdPanel, currentScreen);
    }
}
