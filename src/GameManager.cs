/*
 * GameManager is the scene singleton that moves the player between the welcome screen, the main
 * and sub-level menus, gameplay and several overlay panels. Each open method records the current
 * screen in ActiveScreen, and entering gameplay records the return target in prescreen. Back,
 * reached from Escape in Update, dispatches on those two fields. Start chooses between a first-run
 * path straight into gameplay with the tutorial and the normal welcome screen. Panels are shown
 * and hidden with LeanTween scale and alpha tweens, and the inform panels set backButtonDisabled
 * while they are up.
 */
using System.Collections;
using System.Collections.Generic;
using WordGame;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour

{
    /// <summary>
    /// Assigned in Awake by the first GameManager; other classes and the panel methods below reach
    /// the manager through this field.
    /// </summary>
    public static GameManager instance = null;
    /// <summary>
    /// Back branches on this value, so every method that shows a screen or panel must set it or
    /// Escape will act on the previous screen.
    /// </summary>
    public Screens ActiveScreen = Screens.WelcomeScreen;
    public GameObject WellcomeScreen;
    public GameObject MainMenuPanel;
    public bool isMainLevelPanelOpened;
    public Image BackgroundImage;
    public GameObject SettingsButtonInMainScreen;
    public GameObject LeaderBoardInMainScreen;
    public GameObject ShopButtonInWelcomeScreen;
    public GameObject FaceBookInviteButtonInWelcomeScreen;
    public Text ScoreTextInMainScreen;
    public GameObject PlayButtonInMainScreen;
    public GameObject DailyPuzzleButtonInMainScreen;
    public GameObject BonusWordInformPanel;
    public GameObject ExtraWordInformPanel;
    public int BackgroundImageIndex = 1;
    public RawImage GridLayoutBGCDN;
    public Transform MainLevelContent;
    /// <summary>
    /// While true, Back returns right after its click sound. Set by the first-run path in Start and
    /// by the inform panels while they are open.
    /// </summary>
    public bool backButtonDisabled;
    /// <summary>
    /// Back's gameplay branch acts only on WellcomeScreen and SubLevelScreen; a MainLevelScreen
    /// value leads to no navigation there.
    /// </summary>
    public PreviousScreen prescreen;
    public GameObject GridLayoutBG;
    public Text headerText;
    public GameObject GridLayout;
    public GameObject PuzzleButtonPrefab;
    public GameObject SecondLevelInfoPanel;
    private void Awake()
    {
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;

        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);
        }
    }
    void Start()
    {
        SoundManager.instance.PlayGameMenuBG();
        // A highestPuzzleIndex of 0 takes the same steps as Play minus the banner ad, then starts
        // the tutorial, with Back disabled.
        if (GameDataController.instance.highestPuzzleIndex == 0)
        {
            backButtonDisabled = true;
            ActiveScreen = Screens.Gameplayscreen;
            StartCoroutine(CloseWellcomeScreen());
            LevelManager.instance.InitializeLevel();
            prescreen = PreviousScreen.WellcomeScreen;
            TutorialController.instance.StartTutorial();
        }
        else
        {
            // The tutorial object is destroyed on this path; FindObjectOfType returns null when
            // none is in the scene, so this line expects one to exist.
            Destroy(FindObjectOfType<TutorialController>().gameObject);
            ActiveScreen = Screens.WelcomeScreen;
            BackgroundImageIndex = 1;
            StartCoroutine(OpenWellcomeScreen());
        }
        // Counts active level entries once at startup; OpenMainLevelPanel uses the stored count,
        // so entries activated later are not included until this runs again.
        CalculateScrollLength();
    }
    public enum PreviousScreen
    {
        WellcomeScreen,
        MainLevelScreen,
        SubLevelScreen
    }
    public enum Screens
    {
        Gameplayscreen,
        WelcomeScreen,
        MainLevelScreen,
        SubLevelScreen,
        SettingsPanel,
        ShopPanel,
        RatePanel,
        WatchPanel,
        DialogAdPanel,
        DictionaryPanelMain,
        DictionaryPanelSub,
        DictionaryTutorialPanel,
        FacebookInvitePanel,
        DontLikeAdsPanel,
        LevelFinishPanel,
        OfferWallScreen
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Back();
        }
    }
    /// <summary>
    /// Holds the endless pulse on the play button so CloseWellcomeScreen can cancel it by id.
    /// </summary>
    LTDescr playButtonAnim;
    /// <summary>
    /// Credit and score are shown with "N0" (grouped thousands, no decimals). After one frame the
    /// gameplay grid, controls and buttons are cleared through LevelManager. The elements then
    /// scale up from zero at 0.2, 0.3, 0.4 and 0.5 seconds.
    /// </summary>
    public IEnumerator OpenWellcomeScreen()
    {
        SoundManager.instance.PlayGameMenuBG();
        instance.ActiveScreen = Screens.WelcomeScreen;
        ShopButtonInWelcomeScreen.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
        ScoreTextInMainScreen.text = GameDataController.instance.score.ToString("N0");
        WellcomeScreen.SetActive(true);

        yield return null;

        StartCoroutine(LevelManager.instance.clearGrid());
        LevelManager.instance.HideControlsPanel();
        StartCoroutine(LevelManager.instance.HideButtons());


        yield return new WaitForSeconds(0.2f);

        LeanTween.scale(ScoreTextInMainScreen.gameObject, Vector2.one, 0.3f).setEaseOutBack();

        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(PlayButtonInMainScreen, Vector2.one, 0.3f).setEaseOutBack();
        // A second tween on the same button runs alongside the first; when it finishes after 0.5
        // seconds it starts the looping 1.0 to 1.1 ping-pong kept in playButtonAnim.
        LeanTween.scale(PlayButtonInMainScreen, Vector2.one, 0.5f).setOnComplete(() =>
        {
            playButtonAnim = LeanTween.scale(PlayButtonInMainScreen, new Vector2(1.1f, 1.1f), 0.85f).setEaseOutCubic().setLoopPingPong();
        }).setEaseOutExpo();

        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(DailyPuzzleButtonInMainScreen, Vector2.one, 0.3f).setEaseOutBack();

        yield return new WaitForSeconds(0.1f);
        LeanTween.scale(FaceBookInviteButtonInWelcomeScreen, Vector2.one, 0.3f).setEaseOutBack().setOnComplete(() =>
        {
        });
    }


    /// <summary>
    /// After one frame the welcome elements are reset to scale zero so the next OpenWellcomeScreen
    /// can grow them back to one; the pulse is cancelled so it stops scaling the hidden play
    /// button.
    /// </summary>
    public IEnumerator CloseWellcomeScreen()
    {
        WellcomeScreen.SetActive(false);
        yield return null;

        ScoreTextInMainScreen.transform.localScale = Vector2.zero;
        PlayButtonInMainScreen.transform.localScale = Vector2.zero;
        FaceBookInviteButtonInWelcomeScreen.transform.localScale = Vector2.zero;
        DailyPuzzleButtonInMainScreen.transform.localScale = Vector2.zero;
        if (playButtonAnim != null)
        {
            LeanTween.cancel(playButtonAnim.id);
        }
    }
    /// <summary>
    /// Unlike the first-run path in Start, backButtonDisabled is left as it is and a banner is
    /// shown unless isAdsRemoved(1) returns true.
    /// </summary>
    public void Play()
    {
        SoundManager.instance.PlaySoundFx("start");
        ActiveScreen = Screens.Gameplayscreen;
        StartCoroutine(CloseWellcomeScreen());
        LevelManager.instance.InitializeLevel();
        prescreen = PreviousScreen.WellcomeScreen;
        if (!GameDataController.instance.isAdsRemoved(1))
        {
            AdsController.instance.ShowAdmobBanner();
        }
    }
    public void Back()
    {
        SoundManager.instance.PlayButtonClick();
        if (backButtonDisabled)
            return;
        // Any coroutine LevelManager has stored in co is stopped before the screen changes,
        // whichever branch follows.
        if (LevelManager.instance.co !=null)
        {
            StopCoroutine(LevelManager.instance.co);
        }
        if (ActiveScreen == Screens.WelcomeScreen)
        {
            // Escape on the welcome screen exits the application.
            Application.Quit();

        }
        else if (ActiveScreen == Screens.SettingsPanel)
        {
            FindObjectOfType<SettingsController>().CloseSettingsPanel();

        }
        else if (ActiveScreen == Screens.ShopPanel)
        {
            FindObjectOfType<ShopController>().CloseShopPanel();
        }
        else if (ActiveScreen == Screens.RatePanel)
        {
            FindObjectOfType<RateController>().CloseRatePanel();
        }
        else if (ActiveScreen == Screens.WatchPanel)
        {
            FindObjectOfType<ShopController>().CloseVideoPanel();
        }
        else if (ActiveScreen == Screens.DictionaryPanelMain)
        {
            FindObjectOfType<DictionaryController>().CloseDictionaryPanel();
        }
        else if (ActiveScreen == Screens.DialogAdPanel)
        {
            FindObjectOfType<AdsController>().CloseDialogAdsPanel();
        }
        else if (ActiveScreen == Screens.MainLevelScreen)
        {

            // Same steps as the main-level branch of BackButtonOnMainMenuPanel.
            MainMenuPanel.SetActive(false);
            StartCoroutine(OpenWellcomeScreen());
            AdsController.instance.CloseAdmobBanner();
        }

        else if (ActiveScreen == Screens.DictionaryPanelSub)
        {
            // A dictionary opened for a single word closes outright; otherwise its own Back steps
            // back inside the dictionary.
            if (DictionaryController.instance.forOneWord)
                FindObjectOfType<DictionaryController>().CloseDictionaryPanel();
            else
                FindObjectOfType<DictionaryController>().Back();
        }
        else if (ActiveScreen == Screens.SubLevelScreen)
        {
            OpenMainLevelPanel();
        }
        else if (ActiveScreen == Screens.Gameplayscreen)
        {


            if (prescreen == PreviousScreen.WellcomeScreen)
            {
                StartCoroutine(OpenWellcomeScreen());
                AdsController.instance.CloseAdmobBanner();

            }
            // Reopens the sub-level list of the level just played, using its puzzleLevel.
            if (prescreen == PreviousScreen.SubLevelScreen)
                OpenSubLevelPanel(LevelManager.instance.level.puzzleLevel);
        }
    }
    /// <summary>
    /// Acts only when the grid background already has a sprite whose name differs from
    /// puzzleLevelName. It first swaps in the sprite of the prefab
    /// "Prefabs/&lt;puzzleLevelName&gt;". If PlayerPrefs has the key
    /// "SavedImage&lt;puzzleLevelName&gt;.jpg", it loads "&lt;puzzleLevelName&gt;.jpg" from
    /// persistentDataPath into GridLayoutBGCDN and hides GridLayoutBG.
    /// </summary>
    private IEnumerator ChangeSubLevelBackground(string puzzleLevelName)
    {
        if (GridLayoutBG.GetComponent<Image>().sprite != null && GridLayoutBG.GetComponent<Image>().sprite.name != puzzleLevelName)
        {
            GridLayoutBG.SetActive(true);
            var bg = Resources.Load<GameObject>("Prefabs/" + puzzleLevelName).GetComponent<SpriteRenderer>().sprite;
            if (bg != null)
                GridLayoutBG.GetComponent<Image>().sprite = bg;


            if (PlayerPrefs.HasKey("SavedImage" + puzzleLevelName + ".jpg"))
            {
                WWW www = new WWW("file:///" + Path.Combine(Application.persistentDataPath, puzzleLevelName + ".jpg"));
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError(www.error + " with " + puzzleLevelName);
                }
                else
                {
                    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                    Texture2D loadedTexture = www.texture;
                    // The downloaded texture is used only for this size test; an 8 by 8 result
                    // ends the coroutine and leaves the Resources sprite in place.
                    bool isBlankImage = loadedTexture.width == loadedTexture.height && loadedTexture.width == 8;
                    Destroy(loadedTexture);
                    if (isBlankImage)
                    {
                        Destroy(texture);
                        www.Dispose();
                        yield break;
                    }
                    else
                    {
                        // LoadImageIntoTexture resizes the 4 by 4 placeholder to the image's real
                        // size.
                        www.LoadImageIntoTexture(texture);
                        GridLayoutBGCDN.texture = texture;
                        GridLayoutBG.SetActive(false);
                    }
                }
                www.Dispose();
            }
        }
    }
    /// <summary>
    /// Switches to the sub-level panel, clears the grid and creates one button per puzzle of the
    /// given level.
    /// </summary>
    public void OpenSubLevelPanel(string puzzleLevelName)
    {
        ActiveScreen = Screens.SubLevelScreen;

        SoundManager.instance.PlayGameMenuBG();

        StartCoroutine(ChangeSubLevelBackground(puzzleLevelName));
        ClearLayout();

        GameObject SubLevelPanel = MainMenuPanel.transform.Find("levelpanel/SubLevel").gameObject;
        GameObject MainLevelPanel = MainMenuPanel.transform.Find("levelpanel/MainLevel").gameObject;
        SubLevelPanel.SetActive(true);
        MainMenuPanel.SetActive(true);
        MainLevelPanel.SetActive(false);
        isMainLevelPanelOpened = false;
        List<Puzzle> puzzles = GameDataController.instance.getPuzzles(puzzleLevelName);
        var delay = 0.1f;
        // The header is the first puzzle's name without its last two characters, e.g. a
        // 7-character name keeps its first 5. An empty list, or a name shorter than 2 characters,
        // throws here.
        headerText.text = puzzles[0].puzzleName.Substring(0, puzzles[0].puzzleName.Length - 2);
        foreach (Puzzle puzzle in puzzles)
        {
            GameObject puzzleButton = Instantiate(PuzzleButtonPrefab);
            puzzleButton.transform.SetParent(GridLayout.transform, false);
            puzzleButton.GetComponent<PuzzleButton>().ClearRadialLayout(puzzle);
            // The delay grows before each setUp, so buttons get 0.15, 0.2, 0.25 seconds and so on,
            // staggering their entry.
            delay += 0.05f;
            puzzleButton.GetComponent<PuzzleButton>().setUp(puzzle, delay);
        }
    }
    /// <summary>
    /// Each child is detached before Destroy because Destroy only takes effect at the end of the
    /// frame; without SetParent(null), childCount would never fall and the loop would not end.
    /// </summary>
    private void ClearLayout()
    {
        while (GridLayout.transform.childCount > 0)
        {
            var o = GridLayout.transform.GetChild(0).gameObject;
            o.transform.SetParent(null);
            Destroy(o);
        }
    }

    int MainMenuPanelLength;
    public void CalculateScrollLength()
    {
        var t = 0;
        foreach (Transform c in MainLevelContent)
        {
            if (c.gameObject.activeSelf)
                t++;
        }
        MainMenuPanelLength = t;
    }
    public ScrollRect scrollRect;
    /// <summary>
    /// When a level has been played, the list is scrolled to that level's entry. The entry is the
    /// index of the first puzzleList item with a matching puzzleUpperLevel, integer-divided by 54.
    /// Example: index 110 with 11 counted entries gives target 2, y = 2/10 = 0.2, and a vertical
    /// position of 0.8, where 1 is the top. With no match, target stays 0 and the list goes to the
    /// top.
    /// </summary>
    public void OpenMainLevelPanel()
    {
        SoundManager.instance.PlayButtonClick();
        SettingsButtonInMainScreen.transform.localScale = Vector2.one;
        if (LevelManager.instance.level != null)
        {
            SoundManager.instance.PlayGameMenuBG();

            string currentLvl = LevelManager.instance.level.puzzleUpperLevel;
            int target = 0;
            for (int i = 0; i < GameDataController.instance.puzzleList.Count; i++)
            {
                if (GameDataController.instance.puzzleList[i].puzzleUpperLevel == currentLvl)
                {
                    target = i / 54;
                    break;
                }
            }
            headerText.text = "KELİME GEZMECE";
            var y = (float)target / (MainMenuPanelLength - 1);
            scrollRect.verticalNormalizedPosition = Mathf.Clamp01(1 - y);
        }
        ActiveScreen = Screens.MainLevelScreen;
        GameObject SubLevelPanel = MainMenuPanel.transform.Find("levelpanel/SubLevel").gameObject;
        GameObject MainLevelPanel = MainMenuPanel.transform.Find("levelpanel/MainLevel").gameObject;
        SubLevelPanel.SetActive(false);
        MainMenuPanel.SetActive(true);
        MainLevelPanel.SetActive(true);
        isMainLevelPanelOpened = true;
    }
    /// <summary>
    /// Decides by isMainLevelPanelOpened rather than ActiveScreen: from the main list it returns to
    /// the welcome screen, from a sub-level list it goes back to the main list.
    /// </summary>
    public void BackButtonOnMainMenuPanel()
    {
        SoundManager.instance.PlayButtonClick();
        if (isMainLevelPanelOpened)
        {
            MainMenuPanel.SetActive(false);
            StartCoroutine(OpenWellcomeScreen());
            AdsController.instance.CloseAdmobBanner();
        }
        else
        {
            OpenMainLevelPanel();
        }
    }
    /// <summary>
    /// Only hides the menu; ActiveScreen is not changed here.
    /// </summary>
    public void LevelMenuToGamePlay()
    {
        MainMenuPanel.SetActive(false);
    }
    /// <summary>
    /// The overlay colour is kept and its alpha tweened from 0 to 0.5 over 0.4 seconds, while the
    /// inner BG scales from 0 to 1 with an overshooting ease. The close method runs the same tweens
    /// in reverse and deactivates the panel once they finish.
    /// </summary>
    public void OpenBonusWordInformPanel()
    {
        SoundManager.instance.PlaySoundFx("pop");
        instance.backButtonDisabled = true;
        Transform BG = BonusWordInformPanel.transform.Find("BG");
        BG.localScale = Vector2.zero;
        BonusWordInformPanel.gameObject.transform.localScale = Vector2.one;
        Color initColor = BonusWordInformPanel.GetComponent<Image>().color;
        BonusWordInformPanel.gameObject.SetActive(true);
        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            BonusWordInformPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(0, 1, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
        });
    }
    public void CloseBonusWordInformPanel()
    {
        SoundManager.instance.PlayButtonClick();
        // Back is re-enabled at once, before the closing tweens finish.
        instance.backButtonDisabled = false;
        Transform BG = BonusWordInformPanel.transform.Find("BG");
        Color initColor = BonusWordInformPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            BonusWordInformPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(1, 0, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            BonusWordInformPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Same sequence as OpenBonusWordInformPanel, applied to ExtraWordInformPanel.
    /// </summary>
    public void OpenExtraWordInformPanel()
    {
        SoundManager.instance.PlaySoundFx("pop");
        instance.backButtonDisabled = true;
        Transform BG = ExtraWordInformPanel.transform.Find("BG");
        BG.localScale = Vector2.zero;
        ExtraWordInformPanel.gameObject.transform.localScale = Vector2.one;
        Color initColor = ExtraWordInformPanel.GetComponent<Image>().color;
        ExtraWordInformPanel.gameObject.SetActive(true);
        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            ExtraWordInformPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(0, 1, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
        });
    }
    public void CloseExtraWordInformPanel()
    {
        SoundManager.instance.PlayButtonClick();
        instance.backButtonDisabled = false;
        Transform BG = ExtraWordInformPanel.transform.Find("BG");
        Color initColor = ExtraWordInformPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            ExtraWordInformPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(1, 0, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            ExtraWordInformPanel.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Same sequence as the other inform panels, but backButtonDisabled is set again on every tween
    /// update and on completion. A close during the opening 0.4 seconds therefore gets its false
    /// overwritten back to true.
    /// </summary>
    public void OpenSecondLevelInformPanel()
    {
        instance.backButtonDisabled = true;
        SoundManager.instance.PlaySoundFx("pop");

        Transform BG = SecondLevelInfoPanel.transform.Find("BG");
        BG.localScale = Vector2.zero;
        SecondLevelInfoPanel.gameObject.transform.localScale = Vector2.one;
        Color initColor = SecondLevelInfoPanel.GetComponent<Image>().color;
        SecondLevelInfoPanel.gameObject.SetActive(true);

        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            instance.backButtonDisabled = true;
            SecondLevelInfoPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(0, 1, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
            instance.backButtonDisabled = true;
        });
    }
    public void CloseSecondLevelInformPanel()
    {
        SoundManager.instance.PlayButtonClick();
        instance.backButtonDisabled = false;
        Transform BG = SecondLevelInfoPanel.transform.Find("BG");
        Color initColor = SecondLevelInfoPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            SecondLevelInfoPanel.GetComponent<Image>().color = new Color(initColor.r, initColor.g, initColor.b, val);
        });
        LeanTween.value(1, 0, 0.4f).setOnUpdate((float val) =>
        {
            BG.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            SecondLevelInfoPanel.gameObject.SetActive(false);
        });
    }
    public void OpenLeaderBoard()
    {
        LeaderBoardManager.instance.ShowLeaderboard();
    }
}
