/*
 * Builds the overlay panels, the shop and ad widgets, and the passport for the main scene, wiring
 * each new control to methods on controllers the caller has already created. Each panel comes from
 * MakePanel, which returns the panel and, through out, a bg transform that the panel's controls
 * are parented to. Buttons get their click handler when created, and texts get their fixed Turkish
 * labels. The names given here are the names Host's tap command and Show report. The methods share
 * no state beyond the overlay and ui transforms passed in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WordGame;

public static partial class Scenes
{
    /// <summary>
    /// Order within each block matters wherever a later control is parented to an earlier one: the
    /// handle images go under their sliders, and the word and meaning texts go under meaningPage.
    /// </summary>
    static void BuildPanels(Transform overlay, GameManager gm, SettingsController settings, FacebookController fb, IronSourceController iron,
        DictionaryController dictionary, DictionaryTutorial dictionaryTutorial)
    {
        Transform bg;
        settings.SettingsPanel = MakePanel("SettingsPanel", overlay, out bg);
        settings.musicSlider = Add<Slider>("MusicSlider", bg);
        // The listener drops the new value and only notifies the controller, so Host's "slide
        // MusicSlider 0.5" reaches OnMusicSliderChange through this listener.
        settings.musicSlider.onValueChanged.AddListener(v => settings.OnMusicSliderChange());
        settings.musicHandleImage = Add<Image>("MusicHandle", settings.musicSlider.transform);
        settings.soundSlider = Add<Slider>("SoundSlider", bg);
        settings.soundSlider.onValueChanged.AddListener(v => settings.OnSoundSliderChange());
        settings.soundHandleImage = Add<Image>("SoundHandle", settings.soundSlider.transform);
        settings.NotificatonImage = MakeButton("NotificationButton", bg, settings.ToggleNotificaton).GetComponent<Image>();
        // The login button gets an explicitly empty label, and the controller keeps its GameObject
        // rather than the Button.
        fb.FacebookLoginButtonOnSettingsScreen = MakeButton("FacebookLoginButton", bg, fb.LoginButtonOnSettingsScreen, "").gameObject;
        MakeButton("SettingsShopButton", bg, settings.ShopButtonOnSettings, "MAĞAZA");
        MakeButton("SettingsCloseButton", bg, settings.CloseSettingsPanel);
        // These sprites are created and stored on settings only; this method does not place them
        // under any panel.
        settings.MusicOn = MakeSprite("MusicOn");
        settings.MusicOff = MakeSprite("MusicOff");
        settings.SoundOn = MakeSprite("SoundOn");
        settings.SoundOff = MakeSprite("SoundOff");
        settings.NotificationOn = MakeSprite("NotificationOn");
        settings.NotificationOff = MakeSprite("NotificationOff");

        fb.FacebookInvitePanel = MakePanel("FacebookInvitePanel", overlay, out bg);
        fb.InformText = MakeText("InformText", bg, "ARKADAŞLARINI DAVET ET, HER DAVET İÇİN");
        fb.CoinPerInviteText = MakeText("CoinPerInviteText", bg);
        fb.PleaseWaitText = MakeText("PleaseWaitText", bg, "LÜTFEN BEKLEYİN...");
        fb.InformTextAfterInvite = MakeText("InformTextAfterInvite", bg);
        fb.FacebookInviteButton = MakeButton("FacebookInviteButton", bg, fb.AppRequest, "DAVET ET");
        fb.CollectButton = MakeButton("FacebookCollectButton", bg, fb.Collect, "TOPLA");
        MakeButton("FacebookCloseButton", bg, fb.CloseFacebookPanel);

        iron.OfferWallPanel = MakePanel("OfferWallPanel", overlay, out bg);
        MakeText("OfferWallInfoText", bg, "TEKLİFLERDEN KAZANDIĞIN ALTINLAR");
        iron.cointext = MakeText("OfferWallCoinText", bg);
        iron.collectButton = MakeButton("OfferWallCollectButton", bg, iron.Collect, "TOPLA");
        MakeButton("OfferWallCloseButton", bg, iron.CloseOfferWallPanel);

        // Each info panel gets an InfoText and an OK button named after the panel; see InfoPanel.
        gm.BonusWordInformPanel = InfoPanel("BonusWordInformPanel", overlay, "ALTINLI KELİMEYİ BUL, ALTINLARI KAZAN!", gm.CloseBonusWordInformPanel);
        gm.ExtraWordInformPanel = InfoPanel("ExtraWordInformPanel", overlay, "BULMACADA OLMAYAN KELİMELER ÇANTAYA GİDER, HER BİRİ BÖLÜM SONUNDA 1 ALTIN!", gm.CloseExtraWordInformPanel);
        gm.SecondLevelInfoPanel = InfoPanel("SecondLevelInfoPanel", overlay, "ARTIK YALNIZSIN! İPUCU İÇİN ALTIN HARCAYABİLİRSİN.", gm.CloseSecondLevelInformPanel);

        dictionary.dictionaryPanel = MakePanel("DictionaryPanel", overlay, out bg);
        dictionary.wordListPage = Make("WordListPage", bg);
        dictionary.wordListContent = Make("WordListContent", dictionary.wordListPage.transform).transform;
        dictionary.meaningPage = Make("MeaningPage", bg, false);
        dictionary.wordText = MakeText("WordText", dictionary.meaningPage.transform);
        dictionary.meaningText = MakeText("MeaningText", dictionary.meaningPage.transform);
        // The back button sits on the meaning page, and the close button on the panel background.
        MakeButton("DictionaryBackButton", dictionary.meaningPage.transform, dictionary.Back);
        MakeButton("DictionaryCloseButton", bg, dictionary.CloseDictionaryPanel);
        // The word entry template is an Image that gains a Button and a child Text, and it is
        // stored on wordButtonPrefab.
        dictionary.wordButtonPrefab = Prefab<Image>("WordEntry", out _);
        dictionary.wordButtonPrefab.AddComponent<Button>();
        MakeText("Text", dictionary.wordButtonPrefab.transform);
        dictionaryTutorial.tutorialPanel = InfoPanel("DictionaryTutorialPanel", overlay, "KELİMELERİN ANLAMLARINI SÖZLÜKTE BULABİLİRSİN!", dictionaryTutorial.CloseDictionaryTutorialPanel);
        // The pointer is parented to the tutorial panel object itself, not to its bg.
        dictionaryTutorial.pointer = Add<Image>("Pointer", dictionaryTutorial.tutorialPanel.transform).gameObject;
    }

    /// <summary>
    /// The cross banner goes on ui and the other parts on the overlay.
    /// </summary>
    static void BuildServices(Transform ui, Transform overlay, ShopController shop, AdsController ads, RateController rate, IAPManager iap,
        FacebookController fb, IronSourceController iron)
    {
        shop.ShopPanel = MakePanel("ShopPanel", overlay, out var bg);
        // Both arrays hold six slots to match the loop; index i holds the texts for pack i + 1.
        shop.CoinAmountTexts = new Text[6];
        shop.CoinPriceTexts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            // Copied into a variable scoped to each iteration so every lambda keeps its own
            // number; a lambda capturing i directly would see the value left after the loop, which
            // is 6. CoinPack3 therefore buys pack 3.
            int pack = i + 1;
            var button = MakeButton("CoinPack" + pack, bg, () => iap.BuyCoin(pack));
            // Every pack button holds its own CoinAmount and Price texts, so these names repeat
            // across packs under different parents.
            shop.CoinAmountTexts[i] = MakeText("CoinAmount", button.transform);
            shop.CoinPriceTexts[i] = MakeText("Price", button.transform);
        }
        // Both NoAdsButton and DontLikeAdsBuyButton call RemoveAds.
        shop.NoAdsButton = MakeButton("NoAdsButton", bg, iap.RemoveAds, "REKLAMLARI KALDIR").gameObject;
        shop.NoAdsPriceText = MakeText("NoAdsPriceText", shop.NoAdsButton.transform);
        MakeButton("FreeCoinButton", bg, shop.OpenVideoPanel, "ÜCRETSİZ ALTIN");
        MakeButton("ShopCloseButton", bg, shop.CloseShopPanel);

        shop.WatchPanel = MakePanel("WatchPanel", overlay, out bg);
        shop.VideoRewardText = MakeText("VideoRewardText", bg);
        MakeButton("WatchVideoButton", bg, shop.WatchRevardedVideo, "İZLE");
        MakeButton("WatchFacebookButton", bg, fb.OpenFacebookPanel, "DAVET ET");
        MakeButton("WatchOfferWallButton", bg, iron.ShowOfferWall, "TEKLİFLER");
        MakeButton("WatchCloseButton", bg, shop.CloseVideoPanel);

        shop.DontLikeAdsPanel = MakePanel("DontLikeAdsPanel", overlay, out bg);
        MakeText("DontLikeAdsText", bg, "REKLAMLARDAN SIKILDIN MI?");
        shop.DontLikeAdsPriceText = MakeText("DontLikeAdsPriceText", bg);
        MakeButton("DontLikeAdsBuyButton", bg, iap.RemoveAds, "REKLAMLARI KALDIR");
        MakeButton("DontLikeAdsCloseButton", bg, shop.CloseDontLikeAdsPanel);

        rate.RatePanel = MakePanel("RatePanel", overlay, out bg);
        MakeText("RateText", bg, "OYUNUMUZU BEĞENDİN Mİ?");
        MakeButton("RateButton", bg, rate.Rate, "DEĞERLENDİR");
        MakeButton("RateNeverButton", bg, rate.NeverAsk, "BİR DAHA SORMA");
        MakeButton("RateLaterButton", bg, rate.CloseRatePanel, "SONRA");

        ads.CrossBannerImage = Add<RawImage>("CrossBanner", ui, false);
        // The RawImage becomes clickable by adding a Button to the same object.
        ads.CrossBannerImage.gameObject.AddComponent<Button>().onClick.AddListener(ads.OpenCrossBannerLink);
        ads.DialogAdPanel = MakePanel("DialogAdPanel", overlay, out bg);
        ads.DialogMainImage = Add<RawImage>("DialogMainImage", bg);
        ads.DialogYesImage = Add<RawImage>("DialogYesButton", bg);
        ads.DialogYesImage.gameObject.AddComponent<Button>().onClick.AddListener(ads.OpenDialogAdLink);
        ads.DialogNoImage = Add<RawImage>("DialogNoButton", bg);
        ads.DialogNoImage.gameObject.AddComponent<Button>().onClick.AddListener(ads.CloseDialogAdsPanel);
    }

    /// <summary>
    /// The OK button's name is the panel name with "Panel" replaced by "OkButton", so
    /// BonusWordInformPanel gets BonusWordInformOkButton. The method returns the panel, not its bg.
    /// </summary>
    static GameObject InfoPanel(string name, Transform parent, string text, UnityAction close)
    {
        var panel = MakePanel(name, parent, out var bg);
        MakeText("InfoText", bg, text);
        MakeButton(name.Replace("Panel", "OkButton"), bg, close, "TAMAM");
        return panel;
    }

    static void BuildPassport(Transform ui, PassportController passport, List<Puzzle> puzzles)
    {
        var panel = Make("PassportPanel", ui, false);
        // The whole passport panel starts at zero scale, which Host's Visible treats as hidden.
        panel.transform.localScale = Vector3.zero;
        passport.passport = Make("Passport", panel.transform);
        // One stamp is made for each distinct puzzleUpperLevel.
        var cities = puzzles.Select(p => p.puzzleUpperLevel).Distinct().ToList();
        var pages = new List<Transform> { Make("Cover", passport.passport.transform).transform };
        for (int i = 0; i < cities.Count; i++)
        {
            // A new page starts at cities 0, 5, 10 and so on: 12 cities give the cover plus page1,
            // page2 and page3 holding 5, 5 and 2 stamps, and no cities leave only the cover.
            if (i % 5 == 0)
            {
                pages.Add(Make("page" + pages.Count, passport.passport.transform).transform);
            }
            // Each stamp is named after its city key, is added to the newest page, and starts at
            // zero scale.
            var stamp = Add<Image>(cities[i], pages[pages.Count - 1]);
            stamp.transform.localScale = Vector3.zero;
            MakeText("Text", stamp.transform);
        }
        passport.pages = pages.ToArray();
        passport.LeftPage1 = Make("LeftPage1", passport.passport.transform).transform;
        passport.LeftPage2 = Make("LeftPage2", passport.passport.transform).transform;
        passport.LeftPageCover = Make("LeftPageCover", passport.passport.transform).transform;
        passport.NextButton = MakeButton("PassportNextButton", panel.transform, passport.TurnPageNext);
        passport.PreButton = MakeButton("PassportPreButton", panel.transform, passport.TurnPagePre);
        passport.closebutton = MakeButton("PassportCloseButton", panel.transform, passport.ClosePassPortPanel);
        // The game-over panel is placed on ui, outside the passport panel.
        passport.gameoverpanel = Add<Image>("GameOverPanel", ui, false).gameObject;
        MakeText("GameOverText", passport.gameoverpanel.transform, "TEBRİKLER! TÜM ŞEHİRLERİ GEZDİN!");
        passport.finishDateText = MakeText("FinishDateText", passport.gameoverpanel.transform);
        passport.okbutton = MakeButton("GameOverOkButton", passport.gameoverpanel.transform, passport.CloseGameoverPanel, "TAMAM").gameObject;
    }
}
