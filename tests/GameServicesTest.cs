/*
 * Drives the game's outside services as the player meets them. These are settings and sound, the
 * shop and store purchases, banner, interstitial and rewarded ads, Facebook invites, the
 * offerwall, notifications, the rate panel, the dictionary, the leaderboard, one-time info panels
 * and promotions. A purchase stays unpaid unless FakeStore.ApproveNextPurchase was called for that
 * product first. Promotions come from PromoServer, a local python3 http.server reached through
 * PROMO_SERVER_URL. The Restart overload relaunches at a chosen puzzle index, offline unless asked
 * otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityStub;
using Xunit;
using Debug = UnityEngine.Debug;

public class GameServicesTest : GameTest
{
    static GameDataController Data => GameDataController.instance;
    /// <summary>
    /// True only while a banner view exists and is showing.
    /// </summary>
    static bool BannerShowing => AdsController.instance.bannerView != null && AdsController.instance.bannerView.IsShowing;
    /// <summary>
    /// The gameplay panel's bottom anchor: above 0 while the tests expect a banner, and 0 when they
    /// expect none.
    /// </summary>
    static float LayoutGap => LevelManager.instance.gameplaypanel.anchorMin.y;
    static string ActiveScreen => GameManager.instance.ActiveScreen.ToString();

    /// <summary>
    /// Matches a log entry's whole message, not a part of it.
    /// </summary>
    static bool Logged(string message)
    {
        return Debug.Entries.Any(e => e.message == message);
    }

    /// <summary>
    /// Both keys are written before Engine.Quit, so the engine reset on the same DataDir reads
    /// them, and Play then opens highestIndex. The network is cut before Start unless online is
    /// true.
    /// </summary>
    void Restart(int highestIndex, bool online = false)
    {
        PlayerPrefs.SetInt("HighestPuzzleIndex", highestIndex);
        PlayerPrefs.SetInt("PuzzleIndexToSave", -1);
        Engine.Quit();
        Engine.Reset(DataDir);
        if (!online)
        {
            Engine.InternetReachability = NetworkReachability.NotReachable;
        }
        Start();
    }

    /// <summary>
    /// Checks both the live and the saved balance, so a payout applied to only one of them fails.
    /// </summary>
    void AssertCredit(int credit)
    {
        Assert.Equal(credit, Data.credit);
        Assert.Equal(credit, PlayerPrefs.GetInt("Credit"));
    }

    /// <summary>
    /// Settings changed from the welcome screen must hold when reopened from gameplay and after a
    /// relaunch.
    /// </summary>
    [Fact]
    public void Settings_SlidersNotificationsAndFacebookLabel_FromTheWelcomeAndGameplayScreens()
    {
        Seed(1);
        Start();
        var settings = SettingsController.instance;
        Do("tap SettingsButtonInMainScreen");
        var screen = Show();
        Assert.Contains("screen: SettingsPanel", screen);
        Assert.Contains("FacebookLoginButton/Text: Facebook ile Giriş Yap", screen);

        // Sliding music to 0 saves 0 and shows the off sprite, while sound at 0.4 keeps the on
        // sprite. GetFloat gets a default of 1, so a value never saved fails.
        Do("slide MusicSlider 0");
        Do("slide SoundSlider 0.4");
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
        Assert.Equal(0f, SoundManager.instance.musicSource.volume);
        Assert.Same(settings.MusicOff, settings.musicHandleImage.sprite);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("SoundVolume"));
        Assert.Equal(0.4f, SoundManager.instance.effectsSource.volume);
        Assert.Same(settings.SoundOn, settings.soundHandleImage.sprite);

        // The notification button toggles AllowNotification to 0, and tapping it again from
        // gameplay sets it back to 1.
        Do("tap NotificationButton");
        Assert.Equal(0, PlayerPrefs.GetInt("AllowNotification", 1));
        Assert.Same(settings.NotificationOff, settings.NotificatonImage.sprite);
        // The Facebook button label switches between the log-in and log-out text on each tap.
        Do("tap FacebookLoginButton");
        Assert.Contains("FacebookLoginButton/Text: Çıkış Yap", Show());
        Do("tap FacebookLoginButton");
        Assert.Contains("FacebookLoginButton/Text: Facebook ile Giriş Yap", Show());
        Do("tap SettingsCloseButton");
        screen = Show();
        Assert.Contains("screen: WelcomeScreen", screen);
        Assert.DoesNotContain("SettingsPanel", screen);

        Do("tap Play");
        Do("tap SettingsButton");
        Assert.Equal(0f, settings.musicSlider.value);
        Assert.Equal(0.4f, settings.soundSlider.value);
        Do("tap NotificationButton");
        Assert.Equal(1, settings.AllowNotification);
        Assert.Same(settings.NotificationOn, settings.NotificatonImage.sprite);
        // Back closes settings over gameplay. The path settings, shop, close, then BackButton ends
        // on the welcome screen.
        Do("back");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Assert.DoesNotContain("SettingsPanel", Show());
        Do("tap SettingsButton");
        Do("tap SettingsShopButton");
        Do("tap ShopCloseButton");
        Do("tap BackButton");
        Assert.Equal("WelcomeScreen", ActiveScreen);

        // The saved volumes are applied to both audio sources again after a relaunch.
        Restart(1);
        Assert.Equal(0f, SoundManager.instance.musicSource.volume);
        Assert.Equal(0.4f, SoundManager.instance.effectsSource.volume);
        AssertNoErrors();
    }

    /// <summary>
    /// Seed(3) opens index 3, where the dictionary tutorial comes first and a banner already shows.
    /// </summary>
    [Fact]
    public void Shop_PacksAndNoAdsStayUnpaidUntilApproved_NoAdsClosesBannersAndGapAndSkipsLaterAds_VideoPanelPays()
    {
        Seed(3);
        Start();
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        Assert.True(BannerShowing);
        Assert.True(LayoutGap > 0f);
        Do("tap ShopButton");
        var screen = Show();
        Assert.Contains("screen: ShopPanel", screen);
        Assert.Contains("CoinAmount: 100\n  Price: ₺4,99", screen.Replace("\r", string.Empty));
        Assert.Contains("NoAdsPriceText: ₺14,99", screen);
        // Unapproved, CoinPack1 pays nothing, so the balance stays at the seeded 50. Approved,
        // CoinPack2 adds 250, reaching 300, and the label follows.
        Do("tap CoinPack1");
        AssertCredit(50);
        FakeStore.ApproveNextPurchase(IAPManager.COIN_PACK2);
        Do("tap CoinPack2");
        AssertCredit(300);
        Assert.Contains("ShopButton/Text: 300", Show());

        // The free-coin panel offers 25, and back returns to the shop. Watching the video pays 25,
        // reaching 325, and stays in the shop.
        Do("tap FreeCoinButton");
        Assert.Contains("VideoRewardText: 25 ALTIN KAZAN!", Show());
        Do("back");
        Assert.Equal("ShopPanel", ActiveScreen);
        Do("tap FreeCoinButton");
        Do("tap WatchVideoButton");
        Assert.True(Logged("Rewarded video shown"));
        AssertCredit(325);
        Assert.Equal("ShopPanel", ActiveScreen);

        // The unapproved no-ads tap changes nothing. The approved one closes the shop to gameplay,
        // hides the banner, sets the gap to 0, marks both controllers and drops the offer from the
        // shop.
        Do("tap NoAdsButton");
        Assert.False(Data.isAdsRemoved());
        FakeStore.ApproveNextPurchase(IAPManager.NO_ADS);
        Do("tap NoAdsButton");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Assert.DoesNotContain("ShopPanel", Show());
        Assert.False(BannerShowing);
        Assert.Equal(0f, LayoutGap);
        Assert.True(Data.isAdsRemoved());
        Assert.True(ImageDownloader.instance.isAdsRemoved());
        Do("tap ShopButton");
        Assert.DoesNotContain("NoAdsButton", Show());
        Do("back");

        // After that purchase, finishing a puzzle brings no no-ads offer, no interstitial and no
        // banner.
        SolvePuzzle();
        Do("tap NextButton");
        Assert.DoesNotContain("DontLikeAdsPanel", Show());
        Assert.False(Logged("Interstitial ad shown"));
        Assert.False(BannerShowing);
        AssertNoErrors();
    }

    /// <summary>
    /// Seed(1, 0) starts at index 1 with no coins, and no banner shows there yet.
    /// </summary>
    [Fact]
    public void Ads_BannerInterstitialAndNoAdsOfferAtTheirIndexes_WatchButtonAndCityFinish2XPayThroughTheShop()
    {
        Seed(1, 0);
        Start();
        Do("tap Play");
        Assert.False(BannerShowing);
        Assert.Equal(0f, LayoutGap);
        // Four wrong words bring no watch button, but the fifth does when no hint is affordable;
        // GameRulesTest shows it stays off at one hint's cost. Watching pays 25 and removes the
        // button.
        for (int i = 0; i < 4; i++)
        {
            Do("swipe TRAK");
        }
        Assert.DoesNotContain("WatchButtonInGame", Show());
        Do("swipe TRAK");
        Do("tap WatchButtonInGame");
        AssertCredit(25);
        Assert.DoesNotContain("WatchButtonInGame", Show());

        // Moving on to index 2 turns on the banner and the gap, still with no interstitial.
        SolvePuzzle();
        Do("tap NextButton");
        Assert.True(BannerShowing);
        Assert.True(LayoutGap > 0f);
        Assert.False(Logged("Interstitial ad shown"));

        // At index 8 the city-finish 2X button pays twice the gift, so the balance becomes 25 + 2
        // × gift. It removes the collect button, and the next step shows an interstitial.
        Restart(8);
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        SolvePuzzle();
        Do("tap CityFinishWatch2XButton");
        AssertCredit(25 + 2 * RemoteConfigController.level_finish_gift_coin);
        Assert.DoesNotContain("CityFinishCollectButton", Show());
        Do("tap NextButton");
        Assert.True(Logged("Interstitial ad shown"));

        // After index 3 the no-ads offer appears. Unapproved, its buy button leaves the panel open
        // and ads on, and closing returns to gameplay.
        Restart(3);
        Do("tap Play");
        SolvePuzzle();
        Do("tap NextButton");
        var screen = Show();
        Assert.Contains("DontLikeAdsPanel", screen);
        Assert.Contains("DontLikeAdsPriceText: ₺14,99", screen);
        Do("tap DontLikeAdsBuyButton");
        Assert.Contains("DontLikeAdsPanel", Show());
        Assert.False(Data.isAdsRemoved());
        Do("tap DontLikeAdsCloseButton");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Assert.DoesNotContain("DontLikeAdsPanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// Each new invite is worth 20 coins, paid only through collect.
    /// </summary>
    [Fact]
    public void FacebookInvite_PaysNewFriendsOnCollectOnly_CancelGivesNothing()
    {
        Seed(1);
        Start();
        Do("tap FaceBookInviteButtonInWelcomeScreen");
        Assert.Contains("CoinPerInviteText: 20 <color=#E84E2E>altın</color> kazan!", Show());
        // A cancelled request leaves the invite button and offers no collect.
        FB.CancelNextRequest = true;
        Do("tap FacebookInviteButton");
        var screen = Show();
        Assert.Contains("FacebookInviteButton", screen);
        Assert.DoesNotContain("FacebookCollectButton", screen);

        // The next request reports three new invites, 3 × 20 = 60, and collect raises 50 to 110.
        Do("tap FacebookInviteButton");
        Assert.Contains("InformTextAfterInvite: 3 yeni davetiye göderdin ve 60 altın kazandın", Show());
        Do("tap FacebookCollectButton");
        AssertCredit(110);
        Assert.Equal("WelcomeScreen", ActiveScreen);
        Assert.Contains("ShopButtonInWelcomeScreen/Text: 110", Show());

        // The added friend id is reported on two rounds because the first is closed without
        // collecting; only the second pays, so 110 + 20 = 130. A further round finds no new invite
        // and pays nothing.
        FB.FriendIds.Add("1004");
        for (int i = 0; i < 2; i++)
        {
            Do("tap FaceBookInviteButtonInWelcomeScreen");
            Do("tap FacebookInviteButton");
            Assert.Contains("InformTextAfterInvite: 1 yeni davetiye göderdin ve 20 altın kazandın", Show());
            Do(i == 0 ? "tap FacebookCloseButton" : "tap FacebookCollectButton");
        }
        AssertCredit(130);
        Do("tap FaceBookInviteButtonInWelcomeScreen");
        Do("tap FacebookInviteButton");
        screen = Show();
        Assert.Contains("InformTextAfterInvite: Yeni davetiye bulunamadı!", screen);
        Assert.DoesNotContain("FacebookCollectButton", screen);
        Do("tap FacebookCloseButton");
        AssertCredit(130);
        AssertNoErrors();
    }

    /// <summary>
    /// Closing the offerwall pays nothing. After 120 seconds the collect panel shows 50, and each
    /// collect pays once: 100, then 150.
    /// </summary>
    [Fact]
    public void Offerwall_NewCreditsOpenTheCollectPanel_CollectPaysThemOnce()
    {
        Seed(1);
        Start();
        Do("tap OfferWallButton");
        Assert.Equal("OfferWallScreen", ActiveScreen);
        Assert.Contains("OfferWallCoinText: 50", Show());
        Do("tap OfferWallCloseButton");
        AssertCredit(50);
        Do("wait 120");
        Assert.Contains("OfferWallCoinText: 50", Show());
        Do("tap OfferWallCollectButton");
        AssertCredit(100);
        Assert.Equal("WelcomeScreen", ActiveScreen);
        Do("tap OfferWallButton");
        Assert.Contains("OfferWallCoinText: 50", Show());
        Do("tap OfferWallCollectButton");
        AssertCredit(150);
        AssertNoErrors();
    }

    /// <summary>
    /// Pausing schedules one weekly repeating notification and one single one, and resuming cancels
    /// both. With notifications turned off, a pause schedules none.
    /// </summary>
    [Fact]
    public void Notifications_PauseSchedulesTheWeeklyAndNextDayOnes_ResumeCancels_OffSchedulesNone()
    {
        Seed(1);
        Start();
        Do("tap Play");
        Do("swipe KART");
        Do("pause");
        var weekly = Assert.Single(NotificationManager.Scheduled, n => n.Repeat);
        var nextDay = Assert.Single(NotificationManager.Scheduled, n => !n.Repeat);
        Assert.Equal(TimeSpan.FromDays(7), weekly.RepeatInterval);
        Assert.True(weekly.Delay <= TimeSpan.FromDays(7));
        // The weekly message quotes "KAT", a word still unfound after KART. The single one is due
        // between one hour and three days ahead.
        Assert.Contains("\"KAT\"", weekly.Message);
        Assert.InRange(nextDay.Delay, TimeSpan.FromHours(1), TimeSpan.FromDays(3));
        Do("resume");
        Assert.Empty(NotificationManager.Scheduled);

        Do("tap SettingsButton");
        Do("tap NotificationButton");
        Do("tap SettingsCloseButton");
        Do("pause");
        Assert.Empty(NotificationManager.Scheduled);
        Do("resume");
        // AllowNotification is turned back on directly before the relaunch.
        PlayerPrefs.SetInt("AllowNotification", 1);

        // A word is found on the first PARIS puzzle, then the game relaunches. Messages from four
        // pause rounds are pooled: at least one must name PARİS, and none may name İSTANBUL.
        Restart(Data.puzzleList.FindIndex(p => p.puzzleUpperLevel == "PARIS"));
        Do("tap Play");
        Do("swipe " + LevelManager.instance.level.PuzzleWords[0].word);
        Restart();
        var messages = Enumerable.Range(0, 4).SelectMany(i =>
        {
            Do("pause");
            var scheduled = NotificationManager.Scheduled.Select(n => n.Message).ToList();
            Do("resume");
            return scheduled;
        }).ToList();
        Assert.Contains(messages, m => m.Contains("PARİS"));
        Assert.DoesNotContain(messages, m => m.Contains("İSTANBUL"));

        // Even with the last puzzle finished, a pause schedules two notifications.
        Restart(Data.puzzleList.Count - 1);
        Do("tap Play");
        Do("tap BonusWordInformOkButton");
        SolvePuzzle();
        Do("pause");
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        AssertNoErrors();
    }

    /// <summary>
    /// The rate panel is expected after indexes 2 and 5. RateLater lets it return, and replaying
    /// from the map does not bring it. RateButton opens the store page for Application.identifier
    /// and stops it, so index 9 shows none.
    /// </summary>
    [Fact]
    public void Rate_OpensOnceAtEachIndex_RateOpensTheStoreAndStopsIt()
    {
        Seed(2);
        Start();
        Do("tap Play");
        SolvePuzzle();
        Assert.Equal("RatePanel", ActiveScreen);
        Do("tap RateLaterButton");
        Assert.Equal("LevelFinishPanel", ActiveScreen);
        Do("tap NextButton");
        Do("tap DictionaryTutorialOkButton");
        Do("tap LevelButton");
        Do("tap istanbul1");
        Do("tap PuzzleButton(Clone) 3");
        SolvePuzzle();
        Assert.DoesNotContain("RatePanel", Show());

        Restart(5);
        Do("tap Play");
        SolvePuzzle();
        Assert.Contains("RatePanel", Show());
        Do("tap RateButton");
        Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Application.OpenedUrls);
        Assert.DoesNotContain("RatePanel", Show());

        Restart(9);
        Do("tap Play");
        SolvePuzzle();
        Assert.DoesNotContain("RatePanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// Never at index 9 saves DontAskAgainRatePanel as 1 and opens no URL, and index 2 then shows
    /// no panel.
    /// </summary>
    [Fact]
    public void Rate_AtTheThirdIndexFirst_NeverStopsItForTheOthers()
    {
        Seed(9);
        Start();
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        SolvePuzzle();
        Do("tap RateNeverButton");
        Assert.Equal(1, PlayerPrefs.GetInt("DontAskAgainRatePanel"));
        Assert.Empty(Application.OpenedUrls);

        Restart(2);
        Do("tap Play");
        SolvePuzzle();
        Assert.DoesNotContain("RatePanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// On the unseeded tutorial puzzle, no dictionary button appears even after a find. At index 1
    /// it appears once words are found.
    /// </summary>
    [Fact]
    public void Dictionary_ButtonAfterTheFirstFind_ListsFoundWordsWithMeanings_GridSwipeShowsOneWord_TutorialOnceFromIndex3()
    {
        Start();
        Do("swipe KALE");
        Assert.DoesNotContain("DictionaryButton", Show());

        Restart(1);
        Do("tap Play");
        Assert.DoesNotContain("DictionaryButton", Show());
        Assert.DoesNotContain("DictionaryTutorialPanel", Show());
        Assert.False(PlayerPrefs.HasKey("isFirstTimeDictionaryInformPnael"));
        Do("swipe KART");
        Do("swipe KAR");
        Do("tap ExtraWordInformOkButton");
        // The list holds the found grid word and the extra word. An entry shows its meaning from
        // tdkdictionary, and the dictionary back button returns to the list.
        Do("tap DictionaryButton");
        var screen = Show();
        Assert.Equal("DictionaryPanelMain", ActiveScreen);
        Assert.Contains("KART/Text: KART", screen);
        Assert.Contains("KAR/Text: KAR", screen);
        Do("tap KART");
        screen = Show();
        Assert.Equal("DictionaryPanelSub", ActiveScreen);
        Assert.Contains("WordText: KART", screen);
        Assert.Contains("MeaningText: " + DictionaryController.instance.tdkdictionary["KART"], screen);
        Do("tap DictionaryBackButton");
        Assert.Equal("DictionaryPanelMain", ActiveScreen);
        Do("back");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Assert.DoesNotContain("DictionaryPanel", Show());

        // A vertical swipe at cell 0 0 covers no found word and opens nothing. A horizontal one
        // covers KART and opens the panel for that word alone, with forOneWord set.
        Do("grid 0 0 v");
        Assert.DoesNotContain("DictionaryPanel", Show());
        Do("grid 0 0 h");
        screen = Show();
        Assert.Contains("WordText: KART", screen);
        Assert.DoesNotContain("KAR/Text", screen);
        Assert.True(DictionaryController.instance.forOneWord);
        Do("back");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Assert.DoesNotContain("DictionaryPanel", Show());

        // From index 3 the dictionary tutorial opens first, and only once: after back and Play it
        // is gone.
        Restart(3);
        Do("tap Play");
        Assert.Equal("DictionaryTutorialPanel", ActiveScreen);
        Do("tap DictionaryTutorialOkButton");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Do("back");
        Do("tap Play");
        Assert.DoesNotContain("DictionaryTutorialPanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// A better score is saved and reported to the "score" board. A lower one passed through
    /// SaveScore changes neither, and the button shows that board.
    /// </summary>
    [Fact]
    public void Leaderboard_ABetterScoreIsReported_AWorseOneIsNotSaved_TheButtonShowsTheBoard()
    {
        Seed(1);
        PlayerPrefs.SetInt("Score", 10);
        Start();
        Do("tap Play");
        SolvePuzzle();
        Assert.Equal(20, PlayerPrefs.GetInt("Score"));
        Assert.Contains(("score", 20L), Social.ReportedScores);
        Data.score = 5;
        Data.SaveScore();
        Assert.Equal(20, PlayerPrefs.GetInt("Score"));
        Assert.DoesNotContain(Social.ReportedScores, s => s.score == 5);

        Do("tap NextButton");
        Do("back");
        Do("tap LeaderBoardInMainScreen");
        Assert.Equal("score: 20", Social.ShownLeaderboard);
        AssertNoErrors();
    }

    /// <summary>
    /// Each info panel ignores back while open and appears only once. The second-level panel
    /// follows the first puzzle, and the extra-word panel follows the first extra word only, so ART
    /// passes without it. From index 11 the bonus panel follows the dictionary tutorial.
    /// </summary>
    [Fact]
    public void InfoPanels_SecondLevelExtraWordAndBonusWord_OpenOnce_BlockBackUntilClosed()
    {
        Start();
        SolvePuzzle();
        Do("tap NextButton");
        Assert.Contains("panels: SecondLevelInfoPanel", Show());
        Do("back");
        Assert.Contains("SecondLevelInfoPanel", Show());
        Do("tap SecondLevelInfoOkButton");
        Assert.DoesNotContain("SecondLevelInfoPanel", Show());

        Do("swipe KAR");
        Assert.Contains("ExtraWordInformPanel", Show());
        Do("back");
        Assert.Contains("ExtraWordInformPanel", Show());
        Do("tap ExtraWordInformOkButton");
        Do("swipe ART");
        Assert.DoesNotContain("ExtraWordInformPanel", Show());
        Assert.Equal(new[] { "KAR", "ART" }, LevelManager.instance.foundExtraWords);
        Do("back");
        Assert.Equal("WelcomeScreen", ActiveScreen);

        Restart(11);
        Do("tap Play");
        Do("tap DictionaryTutorialOkButton");
        Assert.Contains("BonusWordInformPanel", Show());
        Do("back");
        Assert.Equal("Gameplayscreen", ActiveScreen);
        Do("tap BonusWordInformOkButton");
        Assert.DoesNotContain("BonusWordInformPanel", Show());
        Do("back");
        Assert.Equal("WelcomeScreen", ActiveScreen);
        Do("tap Play");
        Assert.DoesNotContain("BonusWordInformPanel", Show());
        AssertNoErrors();
    }

    /// <summary>
    /// PROMO_SERVER_URL points first at the full server, then at a broken copy, then at the full
    /// one again. It is cleared in finally.
    /// </summary>
    [Fact]
    public void Promotions_ComeFromThePromoServer_BannerRotates_DialogOncePerCode_SkippedOfflineOrWithoutAds()
    {
        using var server = new PromoServer();
        Environment.SetEnvironmentVariable("PROMO_SERVER_URL", server.Url);
        try
        {
            Seed(2);
            Start();
            Assert.Equal(0, ImageDownloader.instance.bannerCount);
            Assert.Equal("WelcomeScreen", ActiveScreen);

            var source = PromoServer.Files;
            var broken = Path.Combine(DataDir, "broken-promo-server");
            // The broken copy leaves out every file ending in _no.png and rewrites the end-dialog
            // list. The dialog images then never become ready, and the relaunch stays on the
            // welcome screen.
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith("_no.png")))
            {
                var copy = file.Replace(source, broken);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(broken, "android", "endDialog", "wordtravelturkish_tr.txt"), "2\ncom.example.promoone\n");
            using (var brokenServer = new PromoServer(broken))
            {
                Environment.SetEnvironmentVariable("PROMO_SERVER_URL", brokenServer.Url);
                Restart(2, true);
                Assert.Equal("WelcomeScreen", ActiveScreen);
                Assert.False(ImageDownloader.instance.isReadyToSetDialogImages);
            }
            Environment.SetEnvironmentVariable("PROMO_SERVER_URL", server.Url);

            // Online, the relaunch loads three banner textures 32 pixels wide and a 16-pixel
            // dialog image and opens the dialog. Yes opens the first app's store page.
            Restart(2, true);
            var downloader = ImageDownloader.instance;
            Assert.Equal(3, downloader.bannerCount);
            Assert.Equal(new[] { 32, 32, 32 }, new[] { downloader.app1Texture, downloader.app2Texture, downloader.app3Texture }.Select(t => t.width));
            Assert.Equal("DialogAdPanel", ActiveScreen);
            Assert.Equal(16, downloader.promoteMain.width);
            Do("tap DialogYesButton");
            Assert.Equal(new[] { "market://details?id=com.example.promoone" }, Application.OpenedUrls);
            Assert.Equal("WelcomeScreen", ActiveScreen);

            // The cross banner starts on the first texture and shows the second after
            // bannerDuration plus one second. Tapping it opens the second app's page.
            Do("tap Play");
            var cross = AdsController.instance.CrossBannerImage;
            Assert.True(cross.gameObject.activeSelf);
            Assert.Same(downloader.app1Texture, cross.texture);
            Do("wait " + (downloader.bannerDuration + 1));
            Assert.Same(downloader.app2Texture, cross.texture);
            Do("tap CrossBanner");
            Assert.Equal("market://details?id=com.example.promotwo", Application.OpenedUrls.Last());

            // The dialog does not open again on this relaunch. A no-ads purchase hides the cross
            // banner, and the next relaunch loads no banners.
            Restart(2, true);
            Assert.Equal(3, ImageDownloader.instance.bannerCount);
            Assert.Equal("WelcomeScreen", ActiveScreen);
            Do("tap Play");
            FakeStore.ApproveNextPurchase(IAPManager.NO_ADS);
            Do("tap ShopButton");
            Do("tap NoAdsButton");
            Assert.False(AdsController.instance.CrossBannerImage.gameObject.activeSelf);

            Restart(2, true);
            Assert.Equal(0, ImageDownloader.instance.bannerCount);
            AssertNoErrors();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROMO_SERVER_URL", null);
        }
    }

    /// <summary>
    /// Runs python3's http.server over a directory and kills it on Dispose. By default it serves
    /// stubs/promo-server, found by walking up from the test binaries to the folder holding
    /// Game.sln.
    /// </summary>
    sealed class PromoServer : IDisposable
    {
        readonly Process process;
        public readonly string Url;

        public static string Files
        {
            get
            {
                var root = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "Game.sln")))
                {
                    root = root.Parent;
                }
                return Path.Combine(root.FullName, "stubs", "promo-server");
            }
        }

        public PromoServer(string directory = null)
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            var start = new ProcessStartInfo("python3") { RedirectStandardError = true, RedirectStandardOutput = true };
            foreach (var arg in new[] { "-m", "http.server", port.ToString(), "--bind", "127.0.0.1", "--directory", directory ?? Files })
            {
                start.ArgumentList.Add(arg);
            }
            process = Process.Start(start);
            // Both redirected streams are drained asynchronously so a full pipe cannot stall the
            // server.
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            // Waits for the port to accept a connection, retrying every 50 ms for up to 100
            // failures, about 5 s. A later failure or any other exception kills the process and
            // rethrows.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using var client = new TcpClient("127.0.0.1", port);
                    return;
                }
                catch (SocketException) when (tries < 100)
                {
                    System.Threading.Thread.Sleep(50);
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// WaitForExit after Kill ensures the process has ended before its handle is released.
        /// </summary>
        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}
