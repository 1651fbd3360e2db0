/*
 * Runs the shop, rewarded-video and ad-removal popups and hands out coins. Prices are fetched from
 * IAPManager whenever a priced panel opens. Each popup stores the screen it replaced for its own
 * close. Rewards from either ad network end in GiveVideoReward, which picks the amount by
 * rewardedVideoSource. Coins are credited only when the last flying coin of AnimateCoin lands;
 * that callback then saves the credit and updates both shop buttons' labels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public static ShopController instance = null;
    public RewardedVideoSource rewardedVideoSource;
    public GameObject ShopPanel, WatchPanel, DontLikeAdsPanel, NoAdsButton;
    public Text[] CoinAmountTexts, CoinPriceTexts;
    public Text NoAdsPriceText, DontLikeAdsPriceText, VideoRewardText;
    public int[] CoinPacks = { 100, 250, 600, 1300, 3000, 7000 };
    public int VideoRewardCoin = 25;
    public int FlyingCoinCount = 9;

    private GameManager.Screens shopScreenBefore, watchScreenBefore, dontLikeAdsScreenBefore;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Subscribing in Start relies on AdsController.Awake, which runs earlier, having set
        // rewardBasedVideo.
        AdsController.instance.rewardBasedVideo.OnAdRewarded += (sender, reward) => GiveVideoReward();
    }

    public void OpenShopPanel()
    {
        SoundManager.instance.PlayButtonClick();
        // Reopening would overwrite shopScreenBefore with ShopPanel itself, and closing would then
        // leave the shop as the active screen.
        if (GameManager.instance.ActiveScreen == GameManager.Screens.ShopPanel)
        {
            return;
        }
        IAPManager iap = IAPManager.instance;
        iap.GetProductInfo();
        // CoinPacks, both text arrays and this price list line up by index, so six packs need six
        // entries in each.
        string[] prices = { iap.CoinGroup1Price, iap.CoinGroup2Price, iap.CoinGroup3Price, iap.CoinGroup4Price, iap.CoinGroup5Price, iap.CoinGroup6Price };
        for (int i = 0; i < CoinPacks.Length; i++)
        {
            // N0 adds the current culture's thousands separators; 1300 shows as 1,300 in an
            // English culture.
            CoinAmountTexts[i].text = CoinPacks[i].ToString("N0");
            CoinPriceTexts[i].text = prices[i];
        }
        NoAdsPriceText.text = iap.NoadsPrice;
        NoAdsButton.SetActive(!GameDataController.instance.isAdsRemoved());
        shopScreenBefore = PopupPanel.Open(ShopPanel, GameManager.Screens.ShopPanel);
    }

    public void CloseShopPanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(ShopPanel, shopScreenBefore);
    }

    public void OpenVideoPanel()
    {
        SoundManager.instance.PlayButtonClick();
        if (GameManager.instance.ActiveScreen == GameManager.Screens.WatchPanel)
        {
            return;
        }
        rewardedVideoSource = RewardedVideoSource.VideoPanel;
        VideoRewardText.text = VideoRewardCoin + " ALTIN KAZAN!";
        watchScreenBefore = PopupPanel.Open(WatchPanel, GameManager.Screens.WatchPanel);
    }

    public void CloseVideoPanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(WatchPanel, watchScreenBefore);
    }

    public void OpenDontLikeAdsPanel()
    {
        // Once ads are removed, this popup no longer opens.
        if (GameDataController.instance.isAdsRemoved())
        {
            return;
        }
        SoundManager.instance.PlaySoundFx("pop");
        IAPManager.instance.GetProductInfo();
        DontLikeAdsPriceText.text = IAPManager.instance.NoadsPrice;
        dontLikeAdsScreenBefore = PopupPanel.Open(DontLikeAdsPanel, GameManager.Screens.DontLikeAdsPanel);
    }

    public void CloseDontLikeAdsPanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(DontLikeAdsPanel, dontLikeAdsScreenBefore);
    }

    public void WatchRevardedVideo()
    {
        SoundManager.instance.PlayButtonClick();
        // The AdMob video is preferred, and its reward arrives through the OnAdRewarded handler.
        // The Unity Ads placement is used only when AdMob has none loaded. If neither is ready,
        // nothing happens.
        if (AdsController.instance.rewardBasedVideo.IsLoaded())
        {
            AdsController.instance.rewardBasedVideo.Show();
        }
        else if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result =>
                {
                    // Only a finished view pays; skipped or failed views give nothing.
                    if (result == ShowResult.Finished)
                    {
                        GiveVideoReward();
                    }
                }
            });
        }
    }

    private void GiveVideoReward()
    {
        // The finish-puzzle reward disables the collect button, gives twice the gift (90 by
        // default, so 180 coins) and starts the finish screen, skipping the other cases.
        if (rewardedVideoSource == RewardedVideoSource.FinishPuzzle2X)
        {
            LevelManager.instance.cityFinishCollectButton.enabled = false;
            StartCoroutine(AnimateCoin(2 * RemoteConfigController.level_finish_gift_coin));
            StartCoroutine(LevelManager.instance.AfterGettingCoinFinishScreen());
            return;
        }
        // Only a video started from the watch panel closes it. Both remaining sources then get
        // VideoRewardCoin, 25 by default.
        if (rewardedVideoSource == RewardedVideoSource.VideoPanel)
        {
            CloseVideoPanel();
        }
        StartCoroutine(AnimateCoin(VideoRewardCoin));
    }

    public void BuyCoinUISucces(int group)
    {
        // group is 1-based: group 1 gives CoinPacks[0], 100 coins by default.
        StartCoroutine(AnimateCoin(CoinPacks[group - 1]));
    }

    public void RemoveAdsSuccess()
    {
        GameDataController.instance.RemoveAds();
        // Either popup may be open when the purchase completes, and each is closed only if active.
        if (ShopPanel.activeSelf)
        {
            CloseShopPanel();
        }
        if (DontLikeAdsPanel.activeSelf)
        {
            CloseDontLikeAdsPanel();
        }
    }

    public IEnumerator AnimateCoin(int coinCount)
    {
        // Coins fly to the welcome screen's shop button while that screen is active, and to the
        // level's shop button otherwise.
        Transform target = GameManager.instance.WellcomeScreen.activeSelf ? GameManager.instance.ShopButtonInWelcomeScreen.transform : LevelManager.instance.ShopButton.transform;
        Transform canvas = target.GetComponentInParent<Canvas>().transform;
        // The coins start at the screen centre, (540, 960) on a 1080x1920 screen.
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        int landed = 0;
        SoundManager.instance.PlaySoundFx("coinfirst");
        for (int i = 0; i < FlyingCoinCount; i++)
        {
            Image coin = Instantiate(LevelManager.instance.CoinImageWidth, start, Quaternion.identity);
            // Reparenting keeps the coin's world position, and the scale is reset to one
            // afterwards.
            coin.transform.SetParent(canvas);
            coin.transform.localScale = Vector2.one;
            LeanTween.move(coin.gameObject, target.position, 0.5f).setEaseInQuad().setOnComplete(() =>
            {
                Destroy(coin.gameObject);
                SoundManager.instance.PlayIncreaseCoin(0f);
                // landed is shared by every callback. The whole coinCount is added once, when the
                // last coin lands. With FlyingCoinCount 0 the loop never runs and nothing is
                // credited.
                if (++landed == FlyingCoinCount)
                {
                    GameDataController.instance.credit += coinCount;
                    GameDataController.instance.SaveCredit();
                    string credit = GameDataController.instance.credit.ToString("N0");
                    LevelManager.instance.ShopButton.GetComponentInChildren<Text>(true).text = credit;
                    GameManager.instance.ShopButtonInWelcomeScreen.GetComponentInChildren<Text>(true).text = credit;
                }
            });
            // Coins launch 0.05 s apart. With 9 coins the last leaves at 0.4 s and lands at about
            // 0.9 s.
            yield return new WaitForSeconds(0.05f);
        }
    }
}
