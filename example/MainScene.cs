/*
 * Builds the whole main scene in code. Controller objects are created first, then a canvas with
 * the GamePlay, WelcomeScreen and MainMenuPanel screens, then an Overlay filled by BuildPanels,
 * BuildServices and BuildPassport, and finally the templates the level code is handed. Every UI
 * object is assigned into controller fields, so the controllers have to exist before the UI that
 * refers to them. Level buttons on the main menu come from the loaded puzzles, grouped by city and
 * then by level. Host's Shown reads the screens list through Screens to decide which screen is on
 * top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStub;
using WordGame;

public static partial class Scenes
{
    /// <summary>
    /// Cleared at the start of each build and refilled in drawing order, so a rebuild keeps no
    /// objects from an earlier build.
    /// </summary>
    static readonly List<GameObject> screens = new List<GameObject>();

    // The full-screen layers in drawing order: the last active one covers the ones before it.
    public static IReadOnlyList<GameObject> Screens => screens;

    static void BuildMain()
    {
        var data = Add<GameDataController>("GameDataController", null);
        // Loads all Puzzle assets under the Puzzles resources folder, which feed the menu and the
        // passport; with no puzzles, no city entries or stamps are built.
        data.puzzleList = Resources.LoadAll<Puzzle>("Puzzles").ToList();
        var sound = Add<SoundManager>("SoundManager", null);
        sound.musicSource = Add<AudioSource>("Music", sound.transform);
        sound.effectsSource = Add<AudioSource>("Effects", sound.transform);
        Add<TraceManager>("TraceManager", null);
        var letters = Add<UILetterController>("UILetterController", null);
        var pool = Add<BoardObjectPool>("BoardObjectPool", null);
        Add<GridCellClickController>("GridCellClickController", null);
        Add<WatchButtonController>("WatchButtonController", null);
        var dictionary = Add<DictionaryController>("DictionaryController", null);
        var dictionaryTutorial = Add<DictionaryTutorial>("DictionaryTutorial", null);
        var tutorial = Add<TutorialController>("TutorialController", null);
        var shop = Add<ShopController>("ShopController", null);
        var ads = Add<AdsController>("AdsController", null);
        var rate = Add<RateController>("RateController", null);
        Add<LeaderBoardManager>("LeaderBoardManager", null);
        var gm = Add<GameManager>("GameManager", null);
        var lm = Add<LevelManager>("LevelManager", null);
        var settings = Add<SettingsController>("SettingsController", null);
        var fb = Add<FacebookController>("FacebookController", null);
        var iap = Add<IAPManager>("IAPManager", null);
        var iron = Add<IronSourceController>("IronSourceController", null);
        var passport = Add<PassportController>("PassportController", null);

        // The canvas is made after the controllers because its children are stored in their
        // fields.
        var canvas = MakeCanvas();
        lm.canvas = canvas;
        var ui = canvas.transform;
        screens.Clear();

        // GamePlay is added first, so it is the bottom screen; an active WelcomeScreen covers it,
        // and an active MainMenuPanel covers both.
        var game = Make("GamePlay", ui);
        screens.Add(game);
        lm.gameplaypanel = game.GetComponent<RectTransform>();
        var background = Add<Image>("GamePlayBG", game.transform);
        background.sprite = MakeSprite("default");
        lm.gamePlayBG = background.gameObject;
        lm.gameplaybgRawImage = Add<RawImage>("GamePlayBGCDN", game.transform);
        lm.BackButton = MakeButton("BackButton", game.transform, gm.Back);
        lm.LevelButton = MakeButton("LevelButton", game.transform, gm.OpenMainLevelPanel);
        lm.LevelNameText = MakeText("LevelNameText", game.transform);
        lm.ScoreText = MakeText("ScoreText", Make("ScoreBox", game.transform).transform);
        lm.ShopButton = Sized(MakeButton("ShopButton", game.transform, shop.OpenShopPanel, ""), 200, 100);
        lm.SettingsButton = MakeButton("SettingsButton", game.transform, settings.OpenSettingsPanel);
        // The gameplay grid; Host reaches its cells through this GridLayoutGroup's transform.
        lm.glg = Sized(Add<GridLayoutGroup>("Grid", game.transform), 1000, 900);
        lm.HintButton = Sized(MakeButton("HintButton", game.transform, lm.ShowHint, ""), 150, 150);
        lm.ShuffleButton = Sized(MakeButton("ShuffleButton", game.transform, letters.Shuffle), 150, 150);
        lm.WordBagButton = Sized(MakeButton("WordBagButton", game.transform, lm.ShowExtraWordsPanel, ""), 150, 150);
        var extraWords = Add<CanvasGroup>("ExtraWordPanel", game.transform);
        // Collapsed to zero scale rather than removed, so Host's Visible treats it as hidden while
        // it stays in the hierarchy.
        extraWords.transform.localScale = Vector3.zero;
        lm.extraWordPanel = extraWords.gameObject;
        lm.extraWordText = MakeText("ExtraWordText", extraWords.transform);
        lm.WatchButtonInGame = Sized(MakeButton("WatchButtonInGame", game.transform, lm.WatchvideoInGame), 150, 150);
        // The in-game watch button gets a second click handler besides WatchvideoInGame.
        lm.WatchButtonInGame.onClick.AddListener(shop.WatchRevardedVideo);
        lm.WatchButtonInGame.transform.localScale = Vector3.zero;
        Add<Image>("Image", lm.WatchButtonInGame.transform);
        dictionary.dictionarybutton = MakeButton("DictionaryButton", game.transform, dictionary.OpenDictionaryPanel).gameObject;
        dictionary.dictionarybutton.transform.localScale = Vector3.zero;
        lm.hintText = MakeText("HintText", game.transform, "", false);
        lm.ControlsPanel = Make("Controls", game.transform);
        Add<Image>("LetterContainerBG", lm.ControlsPanel.transform);
        // Host.LetterContainer finds this object by the name LetterContainer under ControlsPanel,
        // and RadialLayout arranges its children around a circle with fDistance 200.
        lm.LetterContainerCanvasGroup = Add<CanvasGroup>("LetterContainer", lm.ControlsPanel.transform);
        lm.LetterContainerCanvasGroup.gameObject.AddComponent<RadialLayout>().fDistance = 200;
        lm.CollectedStringPanel = Add<Image>("CollectedStringPanel", game.transform, false);
        MakeText("Text", lm.CollectedStringPanel.transform);
        lm.CollectedStringObjectsPanel = Make("CollectedStringObjects", game.transform);
        lm.CelebrationPanel = Add<CanvasGroup>("CelebrationPanel", game.transform, false).gameObject;
        MakeText("Text", lm.CelebrationPanel.transform);
        lm.tutulinespanel = Make("TutorialLines", game.transform).GetComponent<RectTransform>();
        tutorial.tutorialPanel = Add<Image>("TutorialPanel", lm.tutulinespanel, false).gameObject;
        tutorial.hand = Add<Image>("Hand", tutorial.tutorialPanel.transform).gameObject;
        tutorial.infoText = MakeText("TutorialText", tutorial.tutorialPanel.transform);

        // Gathers the end-of-level controls; the share button is stored both on fb and, as a
        // GameObject, on lm.
        var finish = Add<Image>("FinishLevelPanel", game.transform, false).gameObject;
        lm.FinishLevelPanel = finish;
        lm.FinishLevelPanelUpplerlevel = MakeText("FinishLevelPanelUpperLevel", finish.transform);
        lm.FinishLevelPanelLevelText = MakeText("FinishLevelPanelLevelText", finish.transform);
        lm.FinishLevelEpisodeText = MakeText("FinishLevelEpisodeText", finish.transform, "BÖLÜM TAMAMLANDI");
        lm.cityFinishInfoPanel = Add<Image>("CityFinishInfoPanel", finish.transform, false).gameObject;
        MakeText("Text", lm.cityFinishInfoPanel.transform);
        lm.cityFinishCollectButton = Sized(MakeButton("CityFinishCollectButton", finish.transform, lm.OnCityFinishCollectButtonClicked, ""), 300, 120);
        lm.cityFinishWatch2XButton = Sized(MakeButton("CityFinishWatch2XButton", finish.transform, lm.OnCityFinishWatch2XButtonClicked, ""), 300, 120);
        lm.nextButton = MakeButton("NextButton", finish.transform, lm.Next, "DEVAM").gameObject;
        lm.dictionarybutton = MakeButton("FinishDictionaryButton", finish.transform, dictionary.OpenDictionaryPanel, "SÖZLÜK").gameObject;
        // Created with no click handler.
        fb.FacebookShareButton = MakeButton("ShareWithFacebookButton", finish.transform, null);
        lm.shareWithFacebookButton = fb.FacebookShareButton.gameObject;
        fb.FacebookIconOnShareButton = Add<Image>("FacebookIcon", fb.FacebookShareButton.transform);
        fb.FacebookTextOnShareButton = MakeText("FacebookText", fb.FacebookShareButton.transform, "PAYLAŞ");
        fb.FacebookInfoTextOnShareButton = MakeText("FacebookInfoText", fb.FacebookShareButton.transform, "", false);
        fb.FinishPanel = finish.transform;

        // Added second, so while active it covers GamePlay.
        var welcome = Make("WelcomeScreen", ui);
        screens.Add(welcome);
        gm.WellcomeScreen = welcome;
        lm.welcomepanel = welcome.GetComponent<RectTransform>();
        gm.BackgroundImage = Add<Image>("WelcomeBG", welcome.transform);
        gm.ScoreTextInMainScreen = MakeText("ScoreTextInMainScreen", welcome.transform);
        gm.PlayButtonInMainScreen = MakeButton("Play", welcome.transform, gm.Play, "OYNA").gameObject;
        gm.DailyPuzzleButtonInMainScreen = Add<Image>("DailyPuzzleImage", welcome.transform).gameObject;
        gm.SettingsButtonInMainScreen = MakeButton("SettingsButtonInMainScreen", welcome.transform, settings.OpenSettingsPanel).gameObject;
        gm.LeaderBoardInMainScreen = MakeButton("LeaderBoardInMainScreen", welcome.transform, gm.OpenLeaderBoard).gameObject;
        gm.ShopButtonInWelcomeScreen = MakeButton("ShopButtonInWelcomeScreen", welcome.transform, shop.OpenShopPanel, "").gameObject;
        gm.FaceBookInviteButtonInWelcomeScreen = MakeButton("FaceBookInviteButtonInWelcomeScreen", welcome.transform, fb.OpenFacebookPanel).gameObject;
        fb.FreeCoinImageInWelcomeScreen = Add<Image>("FreeCoinImage", gm.FaceBookInviteButtonInWelcomeScreen.transform).gameObject;
        MakeButton("OfferWallButton", welcome.transform, iron.ShowOfferWall, "BEDAVA ALTIN");

        // Added last, so when active it is the top screen.
        var menu = Make("MainMenuPanel", ui, false);
        screens.Add(menu);
        gm.MainMenuPanel = menu;
        lm.levelpanel = menu.GetComponent<RectTransform>();
        gm.headerText = MakeText("Header", menu.transform);
        MakeButton("MenuBackButton", menu.transform, gm.BackButtonOnMainMenuPanel);
        MakeButton("PassportButton", menu.transform, passport.OpenPassPortPanel, "PASAPORT");
        var levels = Make("levelpanel", menu.transform);
        var mainLevel = Add<ScrollRect>("MainLevel", levels.transform);
        gm.scrollRect = mainLevel;
        gm.MainLevelContent = Make("MainLevelContent", mainLevel.transform).transform;
        var subLevel = Make("SubLevel", levels.transform);
        var levelBackground = Add<Image>("GridLayoutBG", subLevel.transform);
        levelBackground.sprite = MakeSprite("default");
        gm.GridLayoutBG = levelBackground.gameObject;
        gm.GridLayoutBGCDN = Add<RawImage>("GridLayoutBGCDN", subLevel.transform);
        gm.GridLayout = Add<GridLayoutGroup>("GridLayout", subLevel.transform).gameObject;
        gm.PuzzleButtonPrefab = PuzzleButtonPrefab();
        // One entry per city key; its caption uses the first puzzle's display name.
        foreach (var city in data.puzzleList.GroupBy(p => p.puzzleUpperLevel))
        {
            var entry = Make(city.Key, gm.MainLevelContent);
            MakeText("CityName", entry.transform, city.First().puzzleUpperDisplay);
            foreach (var level in city.GroupBy(p => p.puzzleLevel))
            {
                // The level button is named after the level key and labelled with the first
                // puzzle's name minus its last two characters, so a 10-character name shows its
                // first 8. This needs names of at least two characters, and the button is created
                // with no click handler.
                var button = MakeButton(level.Key, entry.transform, null, level.First().puzzleName.Substring(0, level.First().puzzleName.Length - 2));
                // Each MainMenuButton gets the shared grid layout, background, template and header
                // from gm, so every level button refers to the same SubLevel grid.
                var levelButton = button.gameObject.AddComponent<MainMenuButton>();
                levelButton.buttonComponent = button;
                levelButton.puzzleLevelName = level.Key;
                levelButton.GridLayout = gm.GridLayout;
                levelButton.GridLayoutBG = gm.GridLayoutBG;
                levelButton.PuzzleButtonPrefab = gm.PuzzleButtonPrefab;
                levelButton.headerText = gm.headerText;
                Add<Image>("lockImage", button.transform);
                MakeText("OpenText", Add<Image>("bgImage", button.transform).transform, "AÇIK");
                levelButton.percentageText = MakeText("percentageText", button.transform, "", false);
                // Starts at zero scale, so Show leaves it out until it is scaled up.
                levelButton.percentageText.transform.localScale = Vector3.zero;
            }
        }

        // Overlay is created after the screens and is not added to screens, so Shown never counts
        // it as covered.
        var overlay = Make("Overlay", ui);
        lm.settingandshoppanel = overlay.GetComponent<RectTransform>();
        BuildPanels(overlay.transform, gm, settings, fb, iron, dictionary, dictionaryTutorial);
        BuildServices(ui, overlay.transform, shop, ads, rate, iap, fb, iron);
        BuildPassport(ui, passport, data.puzzleList);

        // The cell template is an Image with a GridCellController and a child Text; Host reads
        // that Text when it prints the grid.
        var cell = Prefab<Image>("GridCell", out var cellImage);
        cell.AddComponent<GridCellController>();
        MakeText("Text", cell.transform);
        pool.cellPrefab = cell;
        lm.pool = pool;
        lm.GridCellPrefab = cellImage;
        // The out argument stores the created component straight into lm's field.
        Prefab("Coin", out lm.CoinImage);
        Prefab("CoinWide", out lm.CoinImageWidth);
        Prefab("Highlight", out lm.highlightImage);
        Sized(lm.highlightImage, 100, 100);
        Prefab("AnimateLetter", out lm.AnimateletterPrefab);
        Sized(lm.AnimateletterPrefab, 80, 80);
        letters.letterPrefab = Prefab<Text>("Letter", out _);
        // Colours are given as RGB values with an alpha of 1.
        lm.darkCellcolor = new Color(0.2f, 0.2f, 0.3f);
        lm.pinkMaskColor = new Color(1f, 0.6f, 0.8f);
    }

    /// <summary>
    /// Builds the template for per-puzzle buttons once, and it is shared by gm and every
    /// MainMenuButton.
    /// </summary>
    static GameObject PuzzleButtonPrefab()
    {
        var prefab = Prefab<Image>("PuzzleButton", out _);
        var button = prefab.AddComponent<PuzzleButton>();
        button.buttonComponent = prefab.AddComponent<Button>();
        button.lockImage = Add<Image>("LockImage", prefab.transform);
        Add<Image>("Lock", button.lockImage.transform);
        MakeText("LockText", button.lockImage.transform, "KİLİTLİ");
        // The letter ring is created with false passed to Add, unlike the lock image.
        button.radialLayout = Add<RadialLayout>("Letters", prefab.transform, false);
        button.letterPrefab = Prefab<Text>("PuzzleLetter", out _);
        button.lastPuzzleBg = new Color(0.91f, 0.31f, 0.18f);
        return prefab;
    }
}
