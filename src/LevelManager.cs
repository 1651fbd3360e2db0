/*
 * Runs one word-puzzle screen: LevelManager is a singleton MonoBehaviour that loads the current
 * Puzzle from GameDataController, builds its crossword grid from pooled cell images, and turns
 * each traced string into grid reveals, coin flights, celebrations and saved progress.
 * InitializeLevel (resume or fresh start), OpenLevel and Next (when it stays in game) each refresh
 * the HUD and call InitializeBoard, whose loadGrid coroutine fills GridCellObjects, the [row,
 * column] array that every later reveal, hint and completion check reads. LookUpWordInPuzzle sorts
 * a guess into a puzzle word, an extra dictionary word or a miss, while PopulateHint reveals
 * single cells and CheckCompletedWordAfterHint then marks words whose cells all show. Once
 * CheckGameOver holds, GameOver starts OpenFinishLevel, which sweeps the grid away, may pay score
 * and coins, and ends by calling IncreaseCurrentPuzzleIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using WordGame;

/// <summary>
/// Holds the per-level UI state; other scripts reach it through the static instance, and most
/// methods here reach sibling singletons such as GameDataController, SoundManager and
/// WatchButtonController through their own instance fields.
/// </summary>
public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject, so static access always
	/// goes to that first object.
	/// </summary>
	public static LevelManager instance = null;

	private Vector2 resolution;

	/// <summary>
	/// Screen size as fractions of a 1080 by 1920 reference, written only by setResolution; a 720
	/// by 1280 screen gives about 0.667 for both.
	/// </summary>
	public float x, y;

	public GridLayoutGroup glg;
	/// <summary>
	/// Cell images indexed [row, column], rebuilt by loadGrid for each level. Cells that belong to
	/// no word stay at zero scale, and a cell whose child Text is disabled counts as unrevealed for
	/// hints, completion checks and the last-word highlight.
	/// </summary>
	public Image[,] GridCellObjects;
	public Image GridCellPrefab;
	public Image CoinImage, CoinImageWidth;
	/// <summary>
	/// Puzzle being played; replaced by InitializeLevel, OpenLevel and Next, and read for word
	/// positions, colors and names everywhere else.
	/// </summary>
	public Puzzle level;
	/// <summary>
	/// Parsed from level.LevelColor by setLevelColor and used to paint the cells of found words.
	/// </summary>
	public Color LevelColor;

	public Image CollectedStringPanel;
	public GameObject CelebrationPanel;

	public Button HintButton, ShopButton, BackButton, LevelButton, SettingsButton, WordBagButton, ShuffleButton;
	public Button cityFinishCollectButton, cityFinishWatch2XButton;
	public Text LevelNameText, ScoreText;

	public GameObject FinishLevelPanel, nextButton;
	/// <summary>
	/// Handle of the endless pulse on the next button, kept so CloseFinishLevel can cancel it by
	/// id.
	/// </summary>
	LTDescr nextButtonanim;
	public GameObject ControlsPanel, CollectedStringObjectsPanel;
	public Text AnimateletterPrefab;
	public Canvas canvas;
	/// <summary>
	/// Dictionary words found this level that are not part of the grid; each pays one coin at the
	/// finish on the newest puzzle, and loadGrid reloads them from PlayerPrefs when resuming.
	/// </summary>
	public List<string> foundExtraWords;
	public GameObject extraWordPanel;
	public Text extraWordText;
	public GameObject gamePlayBG;
	public Text FinishLevelPanelLevelText, FinishLevelPanelUpplerlevel, FinishLevelEpisodeText;

	public GameObject cityFinishInfoPanel;
	public Image highlightImage;
	public Color darkCellcolor;
	public Color pinkMaskColor;

	public RectTransform gameplaypanel, welcomepanel, levelpanel, settingandshoppanel, tutulinespanel;

	/// <summary>
	/// Counts ordinary finds since the last celebration; DecideCelebrate celebrates on every fourth
	/// one.
	/// </summary>
	int celebCount = 0;
	public bool firstWordFound;
	/// <summary>
	/// Running CheckLastWord coroutine, or the PopulateLastWordInPuzzle coroutine it replaces
	/// itself with; LookUpWordInPuzzle stops it before each new find so the three-second wait
	/// starts over.
	/// </summary>
	public Coroutine co;
	public BoardObjectPool pool;
	public GameObject dictionarybutton;
	public GameObject shareWithFacebookButton;
	public RawImage gameplaybgRawImage;
	public Text hintText;
	/// <summary>
	/// When set, hintText shows the first unfound word, both when the controls appear and at the
	/// start of each reveal.
	/// </summary>
	public bool isTestModeOn = false;
	public CanvasGroup LetterContainerCanvasGroup;
	public Button WatchButtonInGame;

	void Awake ()
	{
		// Singleton guard in Awake, which Unity runs before any Start, so other objects' Start
		// methods already find instance set.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}

		SetGamePlayIphoneX ();
	}

	public void HighlightHintButton ()
	{
		// Cancelling running tweens and resetting the scale first keeps repeated calls from
		// stacking pulses on an already enlarged button.
		LeanTween.cancel (HintButton.gameObject);
		HintButton.gameObject.transform.localScale = Vector2.one;
		// Two pulses to 1.2 and back over 0.2 s each way, the second after a 0.075 s pause, then
		// the scale is forced back to exactly one.
		LeanTween.scale (HintButton.gameObject, new Vector2 (1.2f, 1.2f), 0.2f).setLoopPingPong (1).setOnComplete (() => {
			LeanTween.scale (HintButton.gameObject, new Vector2 (1.2f, 1.2f), 0.2f).setDelay (0.075f).setLoopPingPong (1).setOnComplete (() => {
				HintButton.gameObject.transform.localScale = Vector2.one;
			});
		});
	}

	public void setWordBagButton ()
	{
		// The word bag stays hidden until the PlayerPrefs flag isFirstTimeExtraWord is 1.
		if (PlayerPrefs.GetInt ("isFirstTimeExtraWord", 0) == 1) {
			WordBagButton.gameObject.SetActive (true);
		} else {
			WordBagButton.gameObject.SetActive (false);

		}
	}

	// Use this for initialization
	public void Start ()
	{

		resolution = new Vector2 (Screen.width, Screen.height);

	}

	private void SetGamePlayIphoneX ()
	{
	}
    
	internal void ShowWatchButtonInGame ()
	{

		// Re-enables the button that WatchvideoInGame disables, and cancels any earlier countdown
		// before showing it again.
		WatchButtonInGame.enabled = true;
		LeanTween.cancel (WatchButtonInGame.gameObject);
        ShowButton(WatchButtonInGame.gameObject);
        // The child named Image is the radial fill that serves as the visible countdown.
        Transform child = WatchButtonInGame.transform.Find ("Image");

        Image WatchButtonimage = null;
        if (child != null)
            WatchButtonimage = child.GetComponent<Image>();

        WatchButtonimage.fillAmount = 1f;
        Debug.Log(" ShowWatchButtonInGame");
        // Drains the fill from 1 to 0 over WatchDurationToDisappear seconds; if the player never
        // taps, completion hides the button, clears showWathcButtonInGame and resets the
        // watch-button thresholds.
        LeanTween.value (WatchButtonInGame.gameObject, 1, 0, WatchButtonController.instance.WatchDurationToDisappear).setOnUpdate ((value) => {
            WatchButtonimage.fillAmount = value;
        }).setOnComplete (() => {

			LeanTween.cancel (WatchButtonInGame.gameObject);
			HideButton (WatchButtonInGame.gameObject);
			WatchButtonController.instance.showWathcButtonInGame = false;
            WatchButtonController.instance.ResetTresholdValuesForWatchButton();
		});


	}

	public void WatchvideoInGame ()
	{
		// Disabling first stops a second tap while the reward is handled; the source value tells
		// ShopController which reward this video pays.
		WatchButtonInGame.enabled = false;
		ShopController.instance.rewardedVideoSource = RewardedVideoSource.InGame;

		// Stops the countdown started by ShowWatchButtonInGame and does the same hide, flag clear
		// and threshold reset that its completion would have done.
		LeanTween.cancel (WatchButtonInGame.gameObject);
		HideButton (WatchButtonInGame.gameObject);
		WatchButtonController.instance.showWathcButtonInGame = false;
		WatchButtonController.instance.ResetTresholdValuesForWatchButton ();
	}

    private void setLevelColor()
    {

        // Accepts colors stored without the leading #: a six-character value such as 3A7BD5
        // becomes #3A7BD5, while a value that already starts with # or has another length is left
        // as is.
        if (!level.LevelColor.StartsWith("#") && level.LevelColor.Length == 6)
        {
            level.LevelColor = "#" + level.LevelColor;
        }
        // Any string ColorUtility cannot parse falls back to black, so LevelColor always holds a
        // usable color.
        if (!ColorUtility.TryParseHtmlString(level.LevelColor, out LevelColor))
        {
            LevelColor = Color.black;
        }
    }

	/// <summary>
	/// Waits 0.35 s, then celebrates at once when the puzzle is complete, the word is a bonus word,
	/// or the word is longer than three letters and as long as LettersInPuzzle.
	/// </summary>
	public IEnumerator DecideCelebrate(PuzzleWord foundWord)
	{
		bool celeb = false;
		yield return new WaitForSeconds(0.35f);
		bool isallfound = true;
		// Reads isFound flags set before this coroutine was started, so the word just found
		// already counts toward all-found.
		foreach (PuzzleWord w in instance.level.PuzzleWords)
		{
			isallfound = isallfound && w.isFound;
		}
		if (isallfound)
		{
			celeb = true;
		}
		else if (foundWord.isBonusWord)
		{
			celeb = true;
		}
		else if (foundWord.word.Length > 3 && foundWord.word.Length == level.LettersInPuzzle.Length)
		{
			celeb = true;
		}

		// Ordinary finds celebrate only every fourth time: counts 1, 2 and 3 pass silently, the
		// fourth celebrates and resets to 0; a special find also resets the count.
		if (!celeb)
		{
			if (++celebCount % 4 == 0)
			{
				Celebrate();
				celebCount = 0;
			}
		}
		else
		{
			celebCount = 0;
			Celebrate();
		}

		// Once highestPuzzleIndex is not 0, the dictionary button appears when exactly one puzzle
		// word is found, that is, with the first find of the level.
		if (GameDataController.instance.highestPuzzleIndex != 0)
			if (instance.level.PuzzleWords.Sum(x => x.isFound ? 1 : 0) == 1)
				DictionaryController.instance.ShowDictionaryButton();

		yield return null;
	}

	public void Celebrate()
	{
		// Picks one of seven fixed exclamations at random for the banner text.
		List<string> words = new List<string>() { "GÜZEL!", "HARİKA!", "MÜKEMMEL!", "ETKİLEYİCİ!", "MÜTHİŞ!", "SÜPER!", "MUHTEŞEM!" };
		string word = words[UnityEngine.Random.Range(0, words.Count)];
		CelebrationPanel.GetComponentInChildren<Text>().text = word;
		CelebrationPanel.SetActive(true);
		CanvasGroup cg = CelebrationPanel.GetComponent<CanvasGroup>();
		// Grows from the 0.5 scale that InitializeLevel, OpenLevel and the reset below leave it
		// at, up to 1 over 0.3 s, then fades alpha from 1 to 0 while anchoredPosition.y slides
		// from 100 down to 0.
		LeanTween.scale(CelebrationPanel, (Vector2.one), 0.3f).setEaseOutQuint().setDelay(0.2f)
		.setOnComplete(() =>
		{
			LeanTween.value(1, 0, 0.3f).setOnUpdate((val) =>
			{
				cg.alpha = val;
				CelebrationPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, val * 100f);
			}).setEaseInQuad().setDelay(0.2f)
				.setOnComplete(() =>
				{
					// Restores the start pose (y 100, scale 0.5, full alpha) and deactivates the
					// panel so the next Celebrate runs from the same state.
					CelebrationPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 100f);
					CelebrationPanel.transform.localScale = new Vector2(.5f, .5f);
					cg.alpha = 1f;
					CelebrationPanel.SetActive(false);
				});
		});
	}

	public void InitializeLevel ()
	{

		// Activates the parent of the background so either the sprite object or the raw image
		// under it can show.
		gamePlayBG.transform.parent.gameObject.SetActive(true);

		// PuzzleIndexToSave of -1 means no unfinished puzzle was saved; any other value resumes it
		// through GetPuzzleState and shows the restored extra-word count.
		GameDataController.instance.GetSavedPuzzleIndexToSave ();
		if (GameDataController.instance.PuzzleIndexToSave != -1) {
			GameDataController.instance.GetPuzzleState ();
            WordBagButton.GetComponentInChildren<Text>().text = foundExtraWords.Count.ToString();
		}
		else {
			// Without a save: with 30 puzzles, highestPuzzleIndex 30 restarts play at 0 and 12
			// opens puzzle 12; an index above the count leaves currentPuzzleIndex as it was.
			if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.puzzleList.Count) {
				GameDataController.instance.currentPuzzleIndex = 0;
			} else if (GameDataController.instance.highestPuzzleIndex <= GameDataController.instance.puzzleList.Count - 1) {
				GameDataController.instance.currentPuzzleIndex = GameDataController.instance.highestPuzzleIndex;

			}
			foundExtraWords = new List<string> ();
			WordBagButton.GetComponentInChildren<Text> ().text = string.Empty;
		}

		// Order matters from here: the level is loaded before the background, color and name are
		// read from it, and InitializeBoard starts loadGrid before letters and tracing are set up.
		level = GameDataController.instance.getCurrentPuzzle ();
		SoundManager.instance.PlayGamePlayBG ();
		StartCoroutine (SetBackgroundImage ());

		SetGameResolution();
        setWordBagButton();

		// isAdsRemoved(1) gates the banner here, while Next gates interstitials with
		// isAdsRemoved(2).
		if (!GameDataController.instance.isAdsRemoved(1))
		{
			AdsController.instance.ShowAdmobBanner();
		}
		ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
		HintButton.GetComponentInChildren<Text>().text = RemoteConfigController.RandomHintCost.ToString("N0");
		ScoreText.text = GameDataController.instance.score.ToString("N0");
        setLevelColor();

        LevelNameText.text = level.puzzleName;
        CelebrationPanel.transform.localScale = new Vector2(.5f, .5f);
		CelebrationPanel.SetActive(false);
		CloseFinishLevel();
		InitializeBoard();
		TraceManager.instance.InitTraceManger();
		UILetterController.instance.InitLettersForGame();
		StartCoroutine(ShowButtons());
		ShowControlsPanel();

		// Opens the dictionary tutorial in game when GameDataController reports the first-time
		// panel as due.
		if (GameDataController.instance.isFirstTimeDictionaryInformPnael())
		{
			DictionaryTutorial.instance.OpenDictionaryPanelInGame();
		}
	}

	/// <summary>
	/// Swaps the background only when the current sprite's name differs from level.puzzleLevel, so
	/// replaying the same city keeps what is shown; a null sprite skips the swap entirely.
	/// </summary>
	private IEnumerator SetBackgroundImage()
	{
		if (gamePlayBG.GetComponent<Image>().sprite != null && gamePlayBG.GetComponent<Image>().sprite.name != level.puzzleLevel)
		{
			gamePlayBG.SetActive(true);

			// Loads the prefab at Prefabs/ plus puzzleLevel and takes its SpriteRenderer sprite as
			// the default background.
			var bg = Resources.Load<GameObject>("Prefabs/" + level.puzzleLevel).GetComponent<SpriteRenderer>().sprite;
			if (bg != null)
				gamePlayBG.GetComponent<Image>().sprite = bg;


			// When PlayerPrefs has the key SavedImage plus puzzleLevel plus .jpg, the file of that
			// name in persistentDataPath is loaded from disk and shown on the raw image instead.
			if (PlayerPrefs.HasKey("SavedImage" + level.puzzleLevel + ".jpg"))
			{
				WWW www;
				string filePath = System.IO.Path.Combine(Application.persistentDataPath, level.puzzleLevel + ".jpg");
				www = new WWW("file:///" + filePath);
				yield return www;
				if (www.error != null)
				{
					Debug.LogError(www.error + " with " + level.puzzleLevel);
				}
				else
				{
					Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
					// A square texture of 8 by 8 ends the coroutine here and the sprite background
					// stays shown.
					if (www.texture.width == www.texture.height)
						if (www.texture.width == 8)
						{
							yield break;
						}

					// Decodes into a fresh texture, puts it on the raw image and hides the sprite
					// object so the raw image is what the player sees.
					www.LoadImageIntoTexture(texture);
					gameplaybgRawImage.texture = texture;
					gamePlayBG.SetActive(false);
				}

				www.Dispose();
			}
		}
	}

	/// <summary>
	/// True for a fixed list of eighteen puzzleLevel names; any other name returns false until
	/// added here.
	/// </summary>
	public bool isPinkFilter()
	{
		if (level.puzzleLevel == "moscow3" ||
		    level.puzzleLevel == "moscow6" ||
		    level.puzzleLevel == "moscow5" ||
		    level.puzzleLevel == "sanfrancisco6" ||
		    level.puzzleLevel == "sanfrancisco3" ||
		    level.puzzleLevel == "paris4" ||
		    level.puzzleLevel == "london3" ||
		    level.puzzleLevel == "london6" ||
		    level.puzzleLevel == "sanfrancisco2" ||
		    level.puzzleLevel == "tokyo3" ||
		    level.puzzleLevel == "tokyo6" ||
		    level.puzzleLevel == "venezia1" ||
		    level.puzzleLevel == "venezia3" ||
		    level.puzzleLevel == "venezia5" ||
		    level.puzzleLevel == "istanbul5" ||
		    level.puzzleLevel == "venezia6" ||
		    level.puzzleLevel == "newyork4" ||
		    level.puzzleLevel == "newyork6")
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Levels in this list of sixteen names get darkCellcolor cells, white hint letters and white
	/// last-word highlights instead of the defaults.
	/// </summary>
	private bool isDarkLevel()
	{
		if (level.puzzleLevel == "london5" ||
		    level.puzzleLevel == "rome6" ||
		    level.puzzleLevel == "cape5" ||
		    level.puzzleLevel == "moscow1" ||
		    level.puzzleLevel == "barcelona4" ||
		    level.puzzleLevel == "sanfrancisco5" ||
		    level.puzzleLevel == "istanbul2" ||
		    level.puzzleLevel == "istanbul3" ||
		    level.puzzleLevel == "buenos5" ||
		    level.puzzleLevel == "vienna2" ||
		    level.puzzleLevel == "vienna4" ||
		    level.puzzleLevel == "tokyo2" ||
		    level.puzzleLevel == "agra6" ||
		    level.puzzleLevel == "havana3" ||
		    level.puzzleLevel == "havana5" ||
		    level.puzzleLevel == "newyork3")
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Starts the current puzzle fresh without restoring saved state: the extra-word list is
	/// emptied and the word bag label cleared, unlike the resume path of InitializeLevel.
	/// </summary>
	public void OpenLevel ()
	{
		foundExtraWords = new List<string> ();
		level = GameDataController.instance.getCurrentPuzzle ();

		SoundManager.instance.PlayGamePlayBG ();
		StartCoroutine (SetBackgroundImage ());
		SetGameResolution();
        setWordBagButton();

		if (!GameDataController.instance.isAdsRemoved(1))
		{
			AdsController.instance.ShowAdmobBanner();
		}
		ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
		HintButton.GetComponentInChildren<Text>().text = RemoteConfigController.RandomHintCost.ToString("N0");
		WordBagButton.GetComponentInChildren<Text>().text = string.Empty;
		ScoreText.text = GameDataController.instance.score.ToString("N0");
        setLevelColor();
        LevelNameText.text = level.puzzleName;
		CelebrationPanel.transform.localScale = new Vector2(.5f, .5f);
		CelebrationPanel.SetActive(false);
		CloseFinishLevel();
		StartCoroutine(ShowButtons());
		InitializeBoard();
		UILetterController.instance.InitLettersForGame();
		TraceManager.instance.InitTraceManger();
		ShowControlsPanel();

		if (GameDataController.instance.isFirstTimeDictionaryInformPnael())
		{
			DictionaryTutorial.instance.OpenDictionaryPanelInGame();
		}

	}

	public void InitializeBoard ()
	{

		// Analytics level numbers are 1-based, so currentPuzzleIndex 0 reports level 1.
		AnalyticsEvent.LevelStart (GameDataController.instance.currentPuzzleIndex + 1, null);

		// Resets the hint-highlight and watch-button thresholds so counts from the last level do
		// not carry over.
		WatchButtonController.instance.ResetTresholdValuesForHighlightHintButton ();
		WatchButtonController.instance.ResetTresholdValuesForWatchButtonForNewLevel ();

		GameManager.instance.ActiveScreen = GameManager.Screens.Gameplayscreen;

		// loadGrid runs over several frames; GridCellObjects is not fully filled until it
		// finishes.
		StartCoroutine (loadGrid ());
	}

	/// <summary>
	/// Sizes square cells to fit the grid rect: each axis divides its length by its cell count plus
	/// a margin (1.5 when the smaller dimension is 3, else 0.5), then the chosen size is checked
	/// against the other axis.
	/// </summary>
	private IEnumerator setGrid ()
	{
		glg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

		glg.constraintCount = level.columnCount;
		float width = glg.gameObject.GetComponent<RectTransform>().rect.width;
		float height = glg.gameObject.GetComponent<RectTransform>().rect.height;

		float cellsizeWidth;
		float cellsizeHeight;
		if (Mathf.Min (level.columnCount, level.rowCount) == 3) {
			cellsizeWidth = width / (level.columnCount + 1.5f);
			cellsizeHeight = height / (level.rowCount + 1.5f);
		} else {
			cellsizeWidth = width / (level.columnCount + 0.5f);
			cellsizeHeight = height / (level.rowCount + 0.5f);

		}

		// For a 900 by 800 rect with 5 columns and 4 rows, width gives 900 / 5.5 = 163.6 and
		// height 800 / 4.5 = 177.8; width is smaller, so the else branch tests 177.8 * 5 = 889 <
		// 900 and uses 177.8.
		if (cellsizeWidth > cellsizeHeight) {
			if (cellsizeWidth * level.rowCount < height) {
				glg.cellSize = new Vector2 (cellsizeWidth, cellsizeWidth);
			} else {
				glg.cellSize = new Vector2 (cellsizeHeight, cellsizeHeight);
			}
		} else {
			if (cellsizeHeight * level.columnCount < width) {
				glg.cellSize = new Vector2 (cellsizeHeight, cellsizeHeight);
			} else {
				glg.cellSize = new Vector2 (cellsizeWidth, cellsizeWidth);
			}
		}

		glg.childAlignment = TextAnchor.UpperCenter;

		glg.startAxis = GridLayoutGroup.Axis.Horizontal;

		// Integer division: 5 columns give 4, so spacing (8, 4); 7 columns give 2, so (4, 2); more
		// than 20 columns give no spacing.
		int spacesing = 20 / level.columnCount;
		glg.spacing = new Vector2 (spacesing * 2, spacesing);

		yield return null;
	}

	/// <summary>
	/// Only fully shown cells (scale x of 1) animate; each fades out over 0.2 s while moving down
	/// by the current tween value on every update, so the drop adds up and speeds up, and ends at
	/// zero scale.
	/// </summary>
	public IEnumerator clearGridAnimate ()
	{
		for (int i = 0; i < level.rowCount; i++) {

			for (int j = 0; j < level.columnCount; j++) {
				if (GridCellObjects [i, j] != null) {
					if (GridCellObjects [i, j].transform.localScale.x == 1) {
						Image o = GridCellObjects [i, j];
						Color c = o.color;
						LeanTween.value (0, 100, 0.2f).setEaseInCirc ().setOnUpdate ((val) => {
							c.a = 1f - val / 100f;
							o.color = c;
							o.transform.localPosition = new Vector2 (o.transform.localPosition.x, o.transform.localPosition.y - val);
						}).setOnComplete (() => {
							o.transform.localScale = Vector2.zero;
						});
					}
				}
			}
			// One row starts per frame, giving a top-to-bottom sweep; the final one-second wait
			// lets callers that yield on this coroutine continue only after the tweens end.
			yield return null;
		}
		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Hides the grid at zero scale while its children go back to the pool, then restores the scale
	/// a frame later. The loop always takes child 0, so it ends only once ReturnObject takes each
	/// child out from under the grid.
	/// </summary>
	public IEnumerator clearGrid()
	{
		glg.transform.localScale = Vector2.zero;
		if (glg.transform.childCount > 0)
		{
			Transform t = glg.transform;
			while (t.childCount > 0)
			{
				pool.ReturnObject(t.GetChild(0).gameObject);
			}
		}

		yield return null;
		glg.transform.localScale = Vector2.one;

	}

	/// <summary>
	/// Builds a level's board: clears old cells, sizes the grid, fills GridCellObjects with pooled
	/// cells at zero scale, walks the words to scale up, label and tag the cells they cover, and
	/// finally replays saved progress when this puzzle is the saved one.
	/// </summary>
	private IEnumerator loadGrid ()
	{

		yield return StartCoroutine(clearGrid());
		GridCellObjects = new Image[level.rowCount, level.columnCount];
		yield return StartCoroutine(setGrid());

		GridCellObjects = new Image[level.rowCount, level.columnCount];
		for (int i = 0; i < level.rowCount; i++) {

			for (int j = 0; j < level.columnCount; j++) {
				// Every row and column gets a cell so the layout group keeps positions; only cells
				// covered by a word are scaled up below, the rest stay invisible.
				GameObject go = pool.GetObject();
				go.transform.localScale = Vector2.zero;
				go.transform.SetParent (glg.transform, false);
				GridCellObjects [i, j] = go.GetComponent<Image> ();
				if (isDarkLevel())
				{
					go.GetComponent<Image>().color = this.darkCellcolor;
				}
			}
		}



		int wordi = 0;
		// wordi is the word's position in level.PuzzleWords, stored in each of its cells as
		// wordIndex so PopulateHint can record which word a hinted cell belongs to.
		foreach (PuzzleWord w in level.PuzzleWords) {
			int wordindex = 0;
			if (w.isHorizontal)
			{
				// A horizontal word at row r from column c covers [r, c] to [r, c + length - 1]; a
				// four-letter word at row 2, column 1 takes columns 1 to 4. Where two words cross,
				// the later word in the list writes charIndex and wordIndex last.
				for (int index = w.startColumn; index < w.word.Length + w.startColumn; index++)
				{
					LeanTween.scale(GridCellObjects[w.startRow, index].gameObject, Vector2.one, .25f);
					if (wordindex == 0)
					{
						GridCellObjects[w.startRow, index].gameObject.GetComponent<GridCellController>().isFirstLetterOfWord = true;
						GridCellObjects[w.startRow, index].gameObject.GetComponent<GridCellController>().HorizontalWord = w.word;

					}
					GridCellObjects[w.startRow, index].gameObject.GetComponent<GridCellController>().charIndex = wordindex;
					GridCellObjects[w.startRow, index].gameObject.GetComponent<GridCellController>().wordIndex = wordi;
					// Coins are placed only when this is the newest puzzle the player has reached,
					// so replays of earlier puzzles carry no bonus coins; the child is named coin
					// so later code can Find and remove it.
					if (w.isBonusWord && GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex)
					{
						Image coin = Instantiate<Image>(CoinImage);
						coin.name = "coin";
						coin.transform.SetParent(GridCellObjects[w.startRow, index].transform, false);
						GridCellObjects[w.startRow, index].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();

					}
					else
					{
						GridCellObjects[w.startRow, index].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();
					}

				}

			}
			else
			{
				for (int index = w.startRow; index < w.word.Length + w.startRow; index++)
				{
					LeanTween.scale(GridCellObjects[index, w.startColumn].gameObject, Vector2.one, .25f);

					if (wordindex == 0)
					{
						GridCellObjects[index, w.startColumn].gameObject.GetComponent<GridCellController>().isFirstLetterOfWord = true;
						GridCellObjects[index, w.startColumn].gameObject.GetComponent<GridCellController>().VerticalWord = w.word;
					}
					GridCellObjects[index, w.startColumn].gameObject.GetComponent<GridCellController>().charIndex = wordindex;
					GridCellObjects[index, w.startColumn].gameObject.GetComponent<GridCellController>().wordIndex = wordi;
					if (w.isBonusWord && GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex)
					{
						Image coin = Instantiate<Image>(CoinImage);
						coin.name = "coin";
						coin.transform.SetParent(GridCellObjects[index, w.startColumn].transform, false);
						GridCellObjects[index, w.startColumn].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();

					}
					else
					{
						GridCellObjects[index, w.startColumn].gameObject.GetComponentInChildren<Text>().text = w.word[wordindex++].ToString();
					}
				}

			}
			// The bonus-word information panel opens only when GameDataController reports it as
			// the first time.
			if (w.isBonusWord)
			{
				if (GameDataController.instance.isFirstTimeBonusWord())
				{
					//Show bonus word information panel
					GameManager.instance.OpenBonusWordInformPanel();
				}
			}

			wordi++;
			// Yielding after each word makes the words pop in one frame apart.
			yield return null;
		}

		// Resuming the saved puzzle: extra words, hint letters and found words are replayed onto
		// the fresh cells.
		if (GameDataController.instance.PuzzleIndexToSave == GameDataController.instance.currentPuzzleIndex)
		{
			//Reloading hints
			foundExtraWords = PlayerPrefs.GetString("PuzzleExtraWord", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			// foundExtraWords has just been read from a comma-separated PlayerPrefs string with
			// empty entries dropped, so an empty string gives an empty list and A,,B gives two
			// words. HintWordIndexes and HintWordCharcterIndexes are parallel lists: entry i names
			// a word and a letter position in it.
			for (int i = 0; i < GameDataController.instance.HintWordIndexes.Count; i++)
			{
				PuzzleWord w = level.PuzzleWords[GameDataController.instance.HintWordIndexes[i]];
				Debug.Log (w.word);
				int index = GameDataController.instance.HintWordCharcterIndexes[i];
				Image cell;
				// The letter position is added along the word's direction: a vertical word
				// starting at [2, 4] with letter index 3 gives cell [5, 4].
				if (w.isHorizontal)
				{

					cell = GridCellObjects[w.startRow, w.startColumn + index];
				}
				else
				{
					cell = GridCellObjects[index + w.startRow, w.startColumn];
				}
				// Shows the letter and removes any bonus coin, matching what PopulateHint did when
				// the hint was bought; the letter is black, or white on dark levels.
				cell.gameObject.GetComponentInChildren<Text>().enabled = true;
				Transform coin = cell.transform.Find("coin");
				if (coin != null)
				{
					coin.SetParent(null);
					Destroy(coin.gameObject);
				}
				if (isDarkLevel())
				{
					cell.gameObject.GetComponentInChildren<Text>().color = Color.white;
				}
				else
				{
					cell.gameObject.GetComponentInChildren<Text>().color = Color.black;
				}

			}

			//Found Words And Extra Words
			if (GameDataController.instance.foundPuzzleWordIndexes.Count > 0 || foundExtraWords.Count > 0)
			{
				// The dictionary button shows when anything was found before the save, a puzzle
				// word or an extra word.
				DictionaryController.instance.ShowDictionaryButton();
			}
			else
			{
				DictionaryController.instance.HideDictionaryButton();
			}

			// Found words are redrawn in their final look (LevelColor cell, white letter) and
			// isFound is set on each so CheckGameOver and hints skip them.
			foreach (int i in GameDataController.instance.foundPuzzleWordIndexes)
			{
				PuzzleWord w = level.PuzzleWords[i];
				if (w.isHorizontal)
				{
					for (int index = w.startColumn; index < w.word.Length + w.startColumn; index++)
					{
						GridCellObjects[w.startRow, index].gameObject.GetComponentInChildren<Text>().color = Color.white;
						GridCellObjects[w.startRow, index].color = LevelColor;
						GridCellObjects[w.startRow, index].gameObject.GetComponentInChildren<Text>().enabled = true;
						w.isFound = true;
						if (w.isBonusWord && GridCellObjects[w.startRow, index].transform.Find("coin") != null)
						{
							Destroy(GridCellObjects[w.startRow, index].transform.Find("coin").gameObject);
						}
					}
				}
				else
				{
					for (int index = w.startRow; index < w.word.Length + w.startRow; index++)
					{
						GridCellObjects[index, w.startColumn].gameObject.GetComponentInChildren<Text>().color = Color.white;
						GridCellObjects[index, w.startColumn].color = LevelColor;
						GridCellObjects[index, w.startColumn].gameObject.GetComponentInChildren<Text>().enabled = true;
						w.isFound = true;
						if (w.isBonusWord && GridCellObjects[index, w.startColumn].transform.Find("coin") != null)
						{
							Destroy(GridCellObjects[index, w.startColumn].transform.Find("coin").gameObject);
						}
					}
				}
			}
			// A non-empty list also shows the word bag with its count and fills the extra-words
			// panel text.
			if (foundExtraWords.Count > 0)
			{
				WordBagButton.gameObject.SetActive(true);
				WordBagButton.GetComponentInChildren<Text>().text = foundExtraWords.Count.ToString("N0");
				extraWordText.text = string.Join(", ", foundExtraWords.ToArray());
			}
		}
		else
		{
			// Without saved state for this puzzle the dictionary button starts hidden.
			DictionaryController.instance.HideDictionaryButton();
		}
	}

	/// <summary>
	/// True only when every word in level.PuzzleWords has isFound set; an empty word list also
	/// returns true.
	/// </summary>
	public bool CheckGameOver ()
	{

		foreach (PuzzleWord w in level.PuzzleWords) {
			if (!w.isFound) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Animates a newly found word into the grid: each letter flies from the collected-string panel
	/// to its cell, the cell turns LevelColor with a white letter and pops, and bonus coins fly to
	/// the shop button and add credit. After the letters land, crossing words completed as a side
	/// effect are marked found too.
	/// </summary>
	public IEnumerator PopulateWordInPuzzle (int index)
	{

		if (isTestModeOn) {
			var unfound = level.PuzzleWords.Where (q => q.isFound == false).ToList ();
			if (unfound.Count > 0) {
				hintText.text = unfound.First ().word;
			}
		}

		Vector3 shopposition = Vector3.zero;

		// The collected-string panel pulses once to 1.2 over 0.1 s each way and is then hidden.
		CollectedStringPanel.transform.localScale = Vector2.one;
		LeanTween.scale (CollectedStringPanel.gameObject, new Vector2 (1.2f, 1.2f), 0.1f).setEaseOutQuart ().setLoopPingPong (1).setOnComplete (() => {
			CollectedStringPanel.transform.localScale = Vector2.one;
			CollectedStringPanel.gameObject.SetActive (false);
		});

		PuzzleWord w = level.PuzzleWords [index];

		yield return new WaitForSeconds (0.25f);

		List<GameObject> PuzzleWordGameObjects = new List<GameObject> ();
		if (w.isHorizontal) {
			for (int index2 = w.startColumn; index2 < w.word.Length + w.startColumn; index2++) {
				PuzzleWordGameObjects.Add (GridCellObjects [w.startRow, index2].gameObject);
			}

		} else {
			for (int index2 = w.startRow; index2 < w.word.Length + w.startRow; index2++) {
				PuzzleWordGameObjects.Add (GridCellObjects [index2, w.startColumn].gameObject);
			}
		}
		SoundManager.instance.PlayWordsGoToPuzzle ();
		for (int i = 0; i < PuzzleWordGameObjects.Count; i++) {
			GameObject g = PuzzleWordGameObjects [i];
			GameObject textobject = Instantiate (AnimateletterPrefab.gameObject);
			textobject.GetComponent<Text> ().text = g.GetComponentInChildren<Text> ().text;
			textobject.transform.SetParent (CollectedStringObjectsPanel.transform, false);
			// Each flying letter grows from the prefab's own height to the grid cell width; both
			// tweens start 0.1 s plus 0.05 s per letter from now, so the last letter of a
			// five-letter word starts at 0.3 s.
			float from = textobject.GetComponent<RectTransform> ().rect.height;
			float to = glg.cellSize.x;

			// A highlight child left by PopulateLastWordInPuzzle is removed before the reveal.
			Transform highLight = g.transform.Find ("highlight");
			if (highLight != null) {
				highLight.SetParent (null);
				Destroy (highLight.gameObject);
			}
			LeanTween.value (from, to, 0.35f).setOnUpdate ((val) => {
				// Reparenting to the canvas detaches the letter from the collected panel, which
				// this method hides while letters are still flying.
				textobject.transform.SetParent(canvas.transform);
				textobject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (val, val);
			}).setDelay(0.1f + .05f * i);
			LeanTween.move(textobject, g.transform.position, 0.35f).setEaseInQuad().setDelay(0.1f + .05f*i).setOnComplete(() =>
			{
                Destroy(textobject);
				g.GetComponentInChildren<Text>().enabled = true;
				g.GetComponent<Image>().color = LevelColor;
				g.GetComponentInChildren<Text>().color = Color.white;
				LeanTween.scale(g, new Vector2(1.2f, 1.2f), .15f).setLoopPingPong(1).setOnComplete(() =>
				{
					g.transform.localScale = Vector2.one;

					if (w.isBonusWord)
					{
						// Coins pay out on the newest reached puzzle or when currentPuzzleIndex is
						// -1.
						if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex || GameDataController.instance.currentPuzzleIndex == -1)
						{
							// Target is the shop button's position moved left by half its width
							// and up by half its height, both converted by the canvas scale.
							Vector3 canvasScale = this.ShopButton.GetComponentInParent<Canvas>().transform.localScale;
							float wi = ShopButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
							float wiy = ShopButton.GetComponent<RectTransform>().rect.height / 2f * canvasScale.y;
							shopposition = (Vector2)this.ShopButton.transform.position + new Vector2(-wi, wiy);
							Transform coin = g.transform.Find("coin");
							if (coin != null)
							{
								// rand is between an eighth and a fifth of screen width and bends
								// the four-point path: the coin, a point above-left of the shop, a
								// point below the coin, then the shop.
								int rand = UnityEngine.Random.Range(Screen.width / 8, Screen.width / 5);
								Vector3[] halfPath = new Vector3[]
								{
									coin.gameObject.transform.position,
									new Vector3(shopposition.x - rand/2,shopposition.y + rand/2,0f),
									new Vector3(coin.gameObject.transform.position.x,coin.gameObject.transform.position.y-rand,0f),
									shopposition
								};
								coin.transform.SetParent(this.canvas.transform);
								SoundManager.instance.PlaySoundFx("coinfirst");
								LeanTween.scale(coin.gameObject, new Vector2(.6f, .6f), .5f);
								// Each landed coin adds one credit, updates the shop label and
								// saves; coins of later letters leave 0.02 s later per letter.
								LeanTween.move(coin.gameObject, halfPath, 0.5f).setDelay(0.02f * i).setOnComplete(() =>
								{
									SoundManager.instance.PlayIncreaseCoin(0.25f);
									Destroy(coin.gameObject, 0.2f);
									GameDataController.instance.credit++;
									this.ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
									GameDataController.instance.SaveCredit();
								});
							}
						}
					}
				});
			});
		}

		// Waits for the letters to land: 0.45 s plus 0.1 s per letter, so 0.95 s for a five-letter
		// word.
		float del = .45f + .1f * w.word.Length;
        yield return new WaitForSeconds(del);

		// A reveal can complete a crossing word whose other letters were already shown by hints;
		// each such word is marked found, saved, checked for game over and revealed in turn.
		List<int> foundWords = CheckCompletedWordAfterHint();
		if (foundWords.Count > 0)
		{
			foreach (int n in foundWords)
			{
				level.PuzzleWords[n].isFound = true;
				GameDataController.instance.SetPuzzleState();
				if (CheckGameOver())
				{
					GameOver();
				}

				yield return StartCoroutine(PopulateWordInPuzzleAfterHint (n));
			}
		}


	}

	/// <summary>
	/// Marks the one remaining word: each of its hidden cells gets a child named highlight (white
	/// on dark levels, darkCellcolor otherwise), and every cell pops, 0.05 s apart. These children
	/// are removed when the word is revealed.
	/// </summary>
	public IEnumerator PopulateLastWordInPuzzle (PuzzleWord w)
	{
		yield return new WaitForSeconds (0.25f);

		List<Image> PuzzleWordGameObjects = new List<Image> ();
		if (w.isHorizontal) {
			for (int index = w.startColumn; index < w.word.Length + w.startColumn; index++) {
				PuzzleWordGameObjects.Add (GridCellObjects [w.startRow, index]);
			}

		} else {
			for (int index = w.startRow; index < w.word.Length + w.startRow; index++) {
				PuzzleWordGameObjects.Add (GridCellObjects [index, w.startColumn]);
			}
		}

		for (int i = 0; i < PuzzleWordGameObjects.Count; i++) {
			GameObject g = PuzzleWordGameObjects [i].gameObject;
			if (PuzzleWordGameObjects [i].gameObject.GetComponentInChildren<Text> ().enabled == false) {
				Image highlight = Instantiate<Image> (highlightImage);
				if (isDarkLevel())
				{
					highlight.color = Color.white;
				}
				else
				{
					highlight.color = this.darkCellcolor;
				}
				highlight.name = "highlight";
				highlight.transform.SetParent (PuzzleWordGameObjects [i].transform, false);
			}

			LeanTween.scale (g, new Vector2 (1.2f, 1.2f), .15f).setLoopPingPong (1).setOnComplete (() => {
				g.transform.localScale = Vector2.one;
			});
			yield return new WaitForSeconds (.05f);

		}
	}

	/// <summary>
	/// Reveals a word completed through hints without flying letters: one cell per frame turns
	/// LevelColor with a white letter, loses any highlight and pops, and bonus coins fly to the
	/// shop along a path like the one in PopulateWordInPuzzle.
	/// </summary>
	public IEnumerator PopulateWordInPuzzleAfterHint (int index)
	{

		Vector3 shopposition = Vector3.zero;

		PuzzleWord w = level.PuzzleWords [index];

		yield return new WaitForSeconds (0.25f);

		List<GameObject> PuzzleWordGameObjects = new List<GameObject> ();
		if (w.isHorizontal) {
			for (int index2 = w.startColumn; index2 < w.word.Length + w.startColumn; index2++) {
				PuzzleWordGameObjects.Add (GridCellObjects [w.startRow, index2].gameObject);
			}

		} else {
			for (
				int index2 = w.startRow;
				index2 < w.word.Length + w.startRow;
				index2++) {
				PuzzleWordGameObjects.Add (GridCellObjects [index2, w.startColumn].gameObject);
			}
		}
		// The shop target is worked out once before the loop, from the same corner offset used in
		// PopulateWordInPuzzle.
		if (w.isBonusWord)
		{
			if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex)
			{
				Vector3 canvasScale = this.ShopButton.GetComponentInParent<Canvas>().transform.localScale;
				float wi = ShopButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
				float wiy = ShopButton.GetComponent<RectTransform>().rect.height / 2f * canvasScale.y;
				shopposition = (Vector2)this.ShopButton.transform.position + new Vector2(-wi, wiy);
			}
		}
		SoundManager.instance.PlayWordsGoToPuzzle ();
		for (int i = 0; i < PuzzleWordGameObjects.Count; i++)
		{
            // Waiting a frame before each cell spreads the reveal across frames in word order.
            yield return null;
			GameObject g = PuzzleWordGameObjects [i];
			g.GetComponentInChildren<Text> ().enabled = true;
			g.GetComponent<Image> ().color = LevelColor;
			g.GetComponentInChildren<Text> ().color = Color.white;
			Transform highLight = g.transform.Find ("highlight");
			if (highLight != null) {
				highLight.SetParent(null);
				Destroy(highLight.gameObject);
			}

			LeanTween.scale (g, new Vector2 (1.2f, 1.2f), .15f).setLoopPingPong (1).setOnComplete (() =>
			{
				g.transform.localScale = Vector2.one;

				if (w.isBonusWord)
				{

					if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex || GameDataController.instance.currentPuzzleIndex == -1)
					{
						Transform coin = g.transform.Find("coin");
						if (coin != null)
						{
							int rand = UnityEngine.Random.Range(Screen.width / 8, Screen.width / 5);

							Vector3[] halfPath = new Vector3[]
							{
								coin.gameObject.transform.position,
								new Vector3(shopposition.x - rand/2,shopposition.y - rand/2,0f),
								new Vector3(coin.gameObject.transform.position.x,coin.gameObject.transform.position.y-rand,0f),
								shopposition
							};

							coin.transform.SetParent(this.canvas.transform);
							LeanTween.move(coin.gameObject, halfPath, 0.5f).setDelay(0.02f * i).setOnComplete(() =>
							{
								Destroy(coin.gameObject, 0.2f);
								GameDataController.instance.credit++;
								GameDataController.instance.SaveCredit();
								this.ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
							});
						}
					}
				}
			});
		}

	}

	/// <summary>
	/// Pays one coin per extra word at the end of a level: coins start near the word bag's corner
	/// and follow a path to the shop, each landing adds one credit and saves, and the bag label
	/// counts down.
	/// </summary>
	public IEnumerator UpdateCreditWithFoundWords ()
	{
		Vector3 WordbagButtonposition = Vector3.zero;

		Vector3 canvasScale = this.ShopButton.GetComponentInParent<Canvas>().transform.localScale;
		// The word bag offset uses half its width on both axes, converted by the canvas scale.
		float wi = WordBagButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
		WordbagButtonposition = (Vector2)WordBagButton.transform.position + new Vector2(wi, wi);


		float wix = ShopButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
		float wiy = ShopButton.GetComponent<RectTransform>().rect.height / 2f * canvasScale.y;

		Vector2 shopposition = (Vector2)ShopButton.transform.position + new Vector2(-wix, wiy);

		// count starts at the number of extra words; with three words the label shows 2, 1 and 0
		// as coins leave, then is cleared.
		var count = foundExtraWords.Count;

		// One random bend is drawn for all coins, and they all start at the same point, so they
		// share one path.
		var rand = UnityEngine.Random.Range(Screen.width / 8, Screen.width / 5);
		SoundManager.instance.PlaySoundFx("coinfirst");
		for (var i = 0; i < foundExtraWords.Count; i++)
		{
			Image coin = Instantiate<Image>(CoinImageWidth, WordbagButtonposition, Quaternion.identity);
			coin.transform.position = WordbagButtonposition;
			coin.transform.SetParent(canvas.transform);
			coin.transform.localScale = Vector2.one;
			Vector3[] halfPath = new Vector3[]
			{
				coin.gameObject.transform.position,
				new Vector3(shopposition.x + rand/2,shopposition.y + rand/2,0f),
				new Vector3(coin.gameObject.transform.position.x + rand,coin.gameObject.transform.position.y + rand,0f),
				shopposition
			};
			LeanTween.move(coin.gameObject, halfPath, 0.5f).setEaseInQuad().setOnComplete(() =>
			{
				SoundManager.instance.PlayIncreaseCoin(0.5f);
				Destroy(coin.gameObject, 0.1f);
				SoundManager.instance.PlayIncreaseCoin(0.35f);
				GameDataController.instance.credit++;

				GameDataController.instance.SaveCredit();
				this.ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
			});

			// Coins leave 0.05 s apart; landing callbacks run later, so credit keeps rising after
			// the loop ends.
			yield return new WaitForSeconds(.05f);
			WordBagButton.GetComponentInChildren<Text>().text = (--count).ToString();

		}
		WordBagButton.GetComponentInChildren<Text>().text = string.Empty;

	}


	/// <summary>
	/// Feedback for guessing a word already found: the cells flash toward full brightness and back
	/// using the first cell's hue and saturation, and shake along the word's direction.
	/// </summary>
	public IEnumerator PopulateFoundWordInPuzzle (int index)
	{

		CollectedStringPanel.transform.localScale = Vector2.one;
		LeanTween.scale (CollectedStringPanel.gameObject, new Vector2 (1.2f, 1.2f), .1f).setEaseOutQuart ().setLoopPingPong (1).setOnComplete (() => {
			CollectedStringPanel.transform.localScale = Vector2.one;
			CollectedStringPanel.gameObject.SetActive (false);
		});

		PuzzleWord w = level.PuzzleWords [index];
		yield return new WaitForSeconds (0.25f);
		float H, S, V;
		Color color = GridCellObjects [w.startRow, w.startColumn].color;
		Color.RGBToHSV (color, out H, out S, out V);
		if (w.isHorizontal) {
			for (int index2 = w.startColumn; index2 < w.word.Length + w.startColumn; index2++) {
				Image g = GridCellObjects [w.startRow, index2];
				// HSV value tweens from the current brightness to 1 and back; horizontal words use
				// 0.1 s each way, vertical words 0.15 s.
				LeanTween.value (V, 1, .1f).setEaseOutExpo ().setLoopPingPong (1).setOnUpdate ((value) => {
					g.color = Color.HSVToRGB (H, S, value);
				});
				// Shake: left 10, then right 20 and back, then right 10. Starting at x that gives
				// x-10, x+10, x-10 and finally x, because each step reads the position the one
				// before reached, so the cell ends where it started.
				LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x - 10, 0.035f).setOnComplete (() => {
					LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x + 20, .035f).setLoopPingPong (1).setOnComplete (() => {
						LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x + 10, 0.035f);
					});
				});
			}

		} else {
			for (int index2 = w.startRow; index2 < w.word.Length + w.startRow; index2++) {
				Image g = GridCellObjects [index2, w.startColumn];
				LeanTween.value (V, 1, .15f).setEaseOutExpo ().setLoopPingPong (1).setOnUpdate ((value) => {
					g.color = Color.HSVToRGB (H, S, value);
				});
				LeanTween.moveLocalY (g.gameObject, g.transform.localPosition.y - 10, 0.035f).setOnComplete (() => {
					LeanTween.moveLocalY (g.gameObject, g.transform.localPosition.y + 20, .035f).setLoopPingPong (1).setOnComplete (() => {
						LeanTween.moveLocalY (g.gameObject, g.transform.localPosition.y + 10, 0.035f);
					});
				});
			}
		}
	}

	/// <summary>
	/// Feedback for repeating an extra word: the collected panel pulses out and the word bag
	/// pulses, with no credit or list change.
	/// </summary>
	public IEnumerator PopulateFoundWordExtraWord ()
	{

		CollectedStringPanel.transform.localScale = Vector2.one;
		LeanTween.scale (CollectedStringPanel.gameObject, new Vector2 (1.2f, 1.2f), .1f).setEaseOutQuart ().setLoopPingPong (1).setOnComplete (() => {
			CollectedStringPanel.transform.localScale = Vector2.one;
			CollectedStringPanel.gameObject.SetActive (false);
		});

		LeanTween.scale (WordBagButton.gameObject, new Vector2 (1.2f, 1.2f), .35f).setEaseInBack ().setLoopPingPong (1).setOnComplete (() => {
			WordBagButton.transform.localScale = Vector2.one;
		});
		yield return null;

	}

	/// <summary>
	/// Flies each letter of a new extra word from the collected panel to the word bag, then shows
	/// the bag count, which LookUpWordInPuzzle has already increased, and pulses the bag.
	/// </summary>
	public IEnumerator PopulateWordExtraWord (string word)
	{


		Vector3 WordbagButtonposition = Vector3.zero;

		Vector3 canvasScale = this.ShopButton.GetComponentInParent<Canvas>().transform.localScale;
		float wi = WordBagButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
		// The target is the bag position moved right and up by half its width, converted by the
		// canvas scale.
		WordbagButtonposition = (Vector2)WordBagButton.transform.position + new Vector2(wi, wi);

		CollectedStringPanel.transform.localScale = Vector2.one;
		LeanTween.scale (CollectedStringPanel.gameObject, new Vector2 (1.2f, 1.2f), .1f).setEaseOutQuart ().setLoopPingPong (1).setOnComplete (() => {
			CollectedStringPanel.transform.localScale = Vector2.one;
			CollectedStringPanel.gameObject.SetActive (false);
		});

		yield return new WaitForSeconds (0.25f);

		for (int i = 0; i < word.Length; i++) {
			GameObject textobject = Instantiate (AnimateletterPrefab.gameObject);
			textobject.GetComponent<Text> ().text = word [i].ToString ();
			textobject.transform.SetParent (CollectedStringObjectsPanel.transform, false);
			float from = textobject.GetComponent<RectTransform> ().rect.height;
			// The target size depends on the bag's half width minus 100.
			float to = wi - 100;
			LeanTween.value (from, to, 0.35f).setOnUpdate ((val) => {
				textobject.transform.SetParent(canvas.transform);
				textobject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (val, val);
			});
			LeanTween.move (textobject, WordbagButtonposition, 0.35f).setEaseInQuad ().setOnComplete (() => {
				Destroy (textobject);
			});
		}

		// The 0.4 s wait covers the 0.35 s letter flight before the count changes.
		yield return new WaitForSeconds (0.4f);
		WordBagButton.GetComponentInChildren<Text> ().text = foundExtraWords.Count.ToString ();
		LeanTween.scale (WordBagButton.gameObject, new Vector2 (1.2f, 1.2f), .35f).setEaseInBack ().setLoopPingPong (1);


		yield return null;
	}

	public IEnumerator PopulateNoWord ()
	{
		// A traced string longer than one letter shakes the panel left 15, right 30 and back, then
		// right 15, ending where it started before hiding; a single letter just hides the panel.
		if (TraceManager.instance.CollectedString.Length > 1) {
			GameObject g = CollectedStringPanel.gameObject;
			LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x - 15, 0.035f).setOnComplete (() => {
				LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x + 30, .035f).setLoopPingPong (1).setOnComplete (() => {
					LeanTween.moveLocalX (g.gameObject, g.transform.localPosition.x + 15, 0.035f).setOnComplete (() => {
						g.SetActive (false);
					});
				});
			});
		} else {
			CollectedStringPanel.gameObject.SetActive (false);
		}
		yield return null;
	}

	/// <summary>
	/// Plays the no-coin sound and pulses the shop button when a hint cannot be afforded.
	/// </summary>
	public IEnumerator PopulateNoHint ()
	{
		SoundManager.instance.PlaySoundFx ("nocoin");
		ShopButton.transform.localScale = Vector2.one;
		LeanTween.scale (ShopButton.gameObject, new Vector2 (1.2f, 1.2f), .2f).setLoopPingPong (1).setOnComplete (() => {
			ShopButton.gameObject.transform.localScale = Vector2.one;
		});
		yield return null;
	}

	public IEnumerator PopulateHint ()
	{
        // Buys one hint letter: gathers hidden cells of unfound words, picks one at random,
        // charges the hint cost, records which word and letter it was, shows it, then completes
        // any words it finishes. The hint button stays disabled for the whole run so a second tap
        // cannot start another purchase.
        HintButton.enabled = false;
        

        // A hidden cell where two unfound words cross is added once per word, so it is twice as
        // likely to be picked.
        List <Image> randomCells = new List<Image>();
		foreach (PuzzleWord w in level.PuzzleWords) {
            
			if (w.isFound == false) {
				if (w.isHorizontal) {
                    
					for (int index = w.startColumn; index < w.word.Length + w.startColumn; index++) {

						if (GridCellObjects [w.startRow, index].gameObject.GetComponentInChildren<Text> ().enabled == false) {
							randomCells.Add (GridCellObjects [w.startRow, index]);
						}
					}
				} else {
                    
					for (int index = w.startRow; index < w.word.Length + w.startRow; index++) {
						if (GridCellObjects [index, w.startColumn].gameObject.GetComponentInChildren<Text> ().enabled == false) {
							randomCells.Add (GridCellObjects [index, w.startColumn]);
						}
					}
				}
			}
		}
		yield return null;
		// With no hidden cell left nothing is charged and the button is simply re-enabled.
		if (randomCells.Count > 0) {
            
			// Credit is deducted by setCurrentCreditForHint, which runs alongside and animates the
			// shop label.
			StartCoroutine (setCurrentCreditForHint ());
			SoundManager.instance.PlaySoundFx ("hintletterappear");
			Image hintCell = randomCells [UnityEngine.Random.Range (0, randomCells.Count)];

			// For a crossing cell these are the indexes of the later word in the list, as set in
			// loadGrid; loadGrid reads these lists to redraw the hint when it restores the saved
			// puzzle.
			GameDataController.instance.HintWordIndexes.Add (hintCell.GetComponent<GridCellController> ().wordIndex);
			GameDataController.instance.HintWordCharcterIndexes.Add (hintCell.GetComponent<GridCellController> ().charIndex);
			GameDataController.instance.SetPuzzleState ();


			hintCell.transform.localScale = Vector2.one;
			LeanTween.scale (hintCell.gameObject, new Vector2 (1.2f, 1.2f), .1f).setLoopPingPong (1).setOnComplete (() => {
				hintCell.transform.localScale = Vector2.one;
			});
			hintCell.gameObject.GetComponentInChildren<Text> ().enabled = true;
			Transform coin = hintCell.transform.Find ("coin");
			if (coin != null) {
				coin.SetParent (null);
				Destroy (coin.gameObject);
			}
			if (isDarkLevel())
			{
				hintCell.gameObject.GetComponentInChildren<Text>().color = Color.white;
			}
			else
			{
				hintCell.gameObject.GetComponentInChildren<Text>().color = Color.black;
			}

            
			// Completed words are handled one at a time: each is marked found and saved, game over
			// is checked, and its reveal finishes before the next one starts.
			List<int> foundWords = CheckCompletedWordAfterHint();
			if (foundWords.Count > 0) {
				foreach (int n in foundWords) {
					level.PuzzleWords [n].isFound = true;
					GameDataController.instance.SetPuzzleState ();
					if (CheckGameOver ()) {
						GameOver ();
					}
					yield return StartCoroutine (PopulateWordInPuzzleAfterHint (n));
				}
			}
		}
		HintButton.enabled = true;
	}

	/// <summary>
	/// Returns the indexes of unfound words whose cells all show their letter; a word is rejected
	/// at its first hidden cell. Found words are skipped, so callers get only words that have just
	/// become complete.
	/// </summary>
	public List<int> CheckCompletedWordAfterHint ()
	{
		var result = new List<int> ();
		foreach (PuzzleWord w in level.PuzzleWords) {
			if (w.isFound == false) {
				if (w.isHorizontal) {
					bool found = true;
					for (int index = w.startColumn; index < w.word.Length + w.startColumn; index++) {

						if (GridCellObjects [w.startRow, index].gameObject.GetComponentInChildren<Text> ().enabled == false) {
							found = false;
							break;
						}
					}
					if (found) {
						result.Add (level.PuzzleWords.IndexOf (w));
					}
				} else {
					bool found = true;
					for (int index = w.startRow; index < w.word.Length + w.startRow; index++) {
						if (GridCellObjects [index, w.startColumn].gameObject.GetComponentInChildren<Text> ().enabled == false) {
							found = false;
							break;
						}
					}
					if (found) {
						result.Add (level.PuzzleWords.IndexOf (w));
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Deducts the hint cost at once and saves it, while the label counts down over 0.5 s: with 250
	/// credit and a cost of 25 it moves from 250 to 225, rounding each step up, and ends on the
	/// stored value.
	/// </summary>
	public IEnumerator setCurrentCreditForHint ()
	{

		int uicredit = GameDataController.instance.credit;
		GameDataController.instance.credit -= RemoteConfigController.RandomHintCost;
		int currentCredit = GameDataController.instance.credit;
		yield return null;
		ShopButton.GetComponentInChildren<Image> ().gameObject.transform.localScale = Vector2.one;
		LeanTween.value (uicredit, currentCredit, 0.5f).setOnUpdate ((float val) => {
			ShopButton.GetComponentInChildren<Text> ().text = Mathf.CeilToInt (val).ToString ("N0");
		}).setOnComplete (() => {
			ShopButton.GetComponentInChildren<Text> ().text = GameDataController.instance.credit.ToString ("N0");
		});
		GameDataController.instance.SaveCredit ();

	}

	public void setResolution ()
	{
		x = Screen.width / 1080f;
		y = Screen.height / 1920f;
		int pixelDragThreshold = UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold;
		// Raises the event system's drag threshold to at least a tenth of the screen dpi, 42
		// pixels at 420 dpi, so small finger moves do not start a drag, and turns multi-touch off
		// so only one finger traces.
		UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = Mathf.Max (pixelDragThreshold, (int)(Screen.dpi / 10));
		Input.multiTouchEnabled = false;

	}
	/// <summary>
	/// Re-lays the panels for the banner only when needed: on the first call, which also records
	/// the current ad-removal state in AdsController.prebannerQuery, and again whenever that state
	/// differs from the recorded one.
	/// </summary>
	public void SetGameResolution()
	{
        Debug.Log("SetGameResolution");
		if (!AdsController.instance.firstbannerQuery)
		{
            Debug.Log("firstbannerQuery");
			AdsController.instance.firstbannerQuery = true;
			AdsController.instance.prebannerQuery = GameDataController.instance.isAdsRemoved(1);
			SetGameLayoutForBanner();
		}
		if (AdsController.instance.prebannerQuery != GameDataController.instance.isAdsRemoved(1))
		{
            Debug.Log("farkli");
            AdsController.instance.prebannerQuery = GameDataController.instance.isAdsRemoved(1);
			SetGameLayoutForBanner();
		}
	}

	/// <summary>
	/// Lifts the bottom anchor of the main panels by the banner's share of screen height and zeroes
	/// their bottom offsets, so content sits above the banner; with ads removed the share is 0 and
	/// the panels reach the bottom.
	/// </summary>
	private void SetGameLayoutForBanner()
	{
		var height = PixelToDP(Screen.height, true);

		float bannerheightoran = 0;
		// A positive bannerheightForios is divided by the pixel height; otherwise bannerheight is
		// divided by the height in dp. A notch uses 1.5 times the banner height: 50 on a 640 dp
		// screen gives 75 / 640, about 0.117.
		if (AdsController.instance.bannerheightForios > 0)
		{
            Debug.Log("banner height  geldi" + AdsController.instance.bannerheightForios);
            if (AdsController.instance.hasDeviceNotch)
			{
				bannerheightoran = ((AdsController.instance.bannerheightForios * 1.5f) / Screen.height);
			}
			else
			{
				bannerheightoran = ((AdsController.instance.bannerheightForios) / Screen.height);
			}
		}
		else
		{
			if (AdsController.instance.hasDeviceNotch)
			{
				bannerheightoran = ((AdsController.instance.bannerheight * 1.5f) / height);
			}
			else
			{
				bannerheightoran = AdsController.instance.bannerheight / height;
			}
		}

		if (GameDataController.instance.isAdsRemoved(1))
		{
			bannerheightoran = 0f;
		}
        Debug.Log("anchorminy "+bannerheightoran);


        gameplaypanel.anchorMin = new Vector2(0, bannerheightoran);
		gameplaypanel.offsetMin = new Vector2(0, 0);

		welcomepanel.anchorMin = new Vector2(0, bannerheightoran);
		welcomepanel.offsetMin = new Vector2(0, 0);

		settingandshoppanel.anchorMin = new Vector2(0, bannerheightoran);
		settingandshoppanel.offsetMin = new Vector2(0, 0);

		tutulinespanel.anchorMin = new Vector2(0, bannerheightoran);
	}

	private int PixelToDP(int pixel, bool isHeight = true)
	{
		// Converts pixels to density-independent units at 160 dpi per unit: 1920 pixels at 480 dpi
		// gives 640.
		return Mathf.FloorToInt(pixel * 160 / Screen.dpi);
	}

	//Sirada yeni level
	internal void Next ()
	{

		// Passing true sets every gameplay button enabled and clears backButtonDisabled, undoing
		// the call with false made by GameOver.
		SoundManager.instance.PlayButtonClick ();
		DisableGamePlayButtons (true);

		// When highestPuzzleIndex is 1 the second-level information panel opens before moving on.
		if (GameDataController.instance.highestPuzzleIndex == 1) {
			GameObject.FindObjectOfType<GameManager> ().OpenSecondLevelInformPanel ();
		}
		if (!GameDataController.instance.isAdsRemoved (2)) {
			AdsController.instance.ShowInterstitialAds ();
		}
		foundExtraWords = new List<string> ();
		// A negative result sends the player to the level panel instead of a next puzzle: -1 picks
		// the sub-level of the last puzzle in the list, any other negative the sub-level of
		// currentPuzzleIndex; the grid is cleared in both cases.
		int control = GameDataController.instance.checkIsLevelFinishedForNext ();
		if (control < 0) {
			if (control == -1) {
				GameDataController.instance.willOpenSubLevel = GameDataController.instance.puzzleList [GameDataController.instance.puzzleList.Count - 1].puzzleLevel;
				GameManager.instance.OpenMainLevelPanel ();
				StartCoroutine (clearGrid ());
			} else {
				GameDataController.instance.willOpenSubLevel = GameDataController.instance.puzzleList [GameDataController.instance.currentPuzzleIndex].puzzleLevel;
				GameManager.instance.OpenMainLevelPanel ();
				StartCoroutine (clearGrid ());
			}

		} else {
			// Otherwise the puzzle getCurrentPuzzle now returns is set up much as OpenLevel does;
			// OpenFinishLevel has already called IncreaseCurrentPuzzleIndex, and foundExtraWords
			// was emptied above.
			level = GameDataController.instance.getCurrentPuzzle ();

			SoundManager.instance.PlayGamePlayBG ();
			StartCoroutine (SetBackgroundImage ());
			SetGameResolution();
            setWordBagButton();

			if (!GameDataController.instance.isAdsRemoved(1))
			{
				AdsController.instance.ShowAdmobBanner();
			}
			ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");
			HintButton.GetComponentInChildren<Text>().text = RemoteConfigController.RandomHintCost.ToString("N0");
			WordBagButton.GetComponentInChildren<Text>().text = string.Empty;
			setLevelColor();
			LevelNameText.text = level.puzzleName;
			CloseFinishLevel();
			StartCoroutine(ShowButtons());
			InitializeBoard();

			UILetterController.instance.InitLettersForGame();
			ShowControlsPanel();

			if (GameDataController.instance.isFirstTimeDictionaryInformPnael())
			{
				DictionaryTutorial.instance.OpenDictionaryPanelInGame();
			}

			GameManager.instance.backButtonDisabled = false;
			SettingsButton.enabled = true;
			ShopButton.enabled = true;

            // The no-ads panel opens only when GameDataController reports it as due.
            if (GameDataController.instance.isTimeToShowNoAdsPanel())
            {
                ShopController.instance.OpenDontLikeAdsPanel();
            }
        }
	}

	public void GameoverDebug ()
	{
		// Test path that finishes the level by revealing every word in turn.
		StartCoroutine (LookUpWordInPuzzleDebug ());

	}

	public void ShowHint ()
	{
		if (GameDataController.instance.credit >= RemoteConfigController.RandomHintCost) {

			StartCoroutine (PopulateHint ());

        } else {
			StartCoroutine ("PopulateNoHint");
        }

	}

	public IEnumerator LookUpWordInPuzzleDebug ()
	{
		// Marks each word found and starts its reveal one second apart, then calls GameOver after
		// the last.
		foreach (PuzzleWord w in level.PuzzleWords) {
			w.isFound = true;
			int i = level.PuzzleWords.IndexOf (w);
			StartCoroutine (PopulateWordInPuzzle (i));
			yield return new WaitForSeconds (1f);
		}
		GameOver ();
	}

	/// <summary>
	/// Classifies a traced string in order: a puzzle word (already found or new), then a key of
	/// tdkdictionary (repeat or new extra word), then a miss. The first match returns, so a string
	/// that is both a puzzle word and a dictionary key counts only as a puzzle word.
	/// </summary>
	public void LookUpWordInPuzzle (string collectedString)
	{

		foreach (PuzzleWord w in instance.level.PuzzleWords) {
			// Exact, case-sensitive comparison with the stored word.
			if (collectedString == w.word) {
				if (w.isFound == true) {
					
					SoundManager.instance.CorrectWordButFound ();
					StartCoroutine (PopulateFoundWordInPuzzle (level.PuzzleWords.IndexOf (w)));
					return;
				}

				//correct
				SoundManager.instance.CorrectWord ();
				w.isFound = true;
				int index = level.PuzzleWords.IndexOf (w);
				// The index is recorded and the state saved before any animation starts.
				GameDataController.instance.foundPuzzleWordIndexes.Add (index);
				GameDataController.instance.SetPuzzleState ();

                // Stopping the previous CheckLastWord restarts its three-second wait from this
                // find; if it had already moved on to highlighting, that is stopped too.
                if (co != null)
                {
                    StopCoroutine(co);
                }
				co = StartCoroutine (CheckLastWord ());
				StartCoroutine (DecideCelebrate (w));
				StartCoroutine (PopulateWordInPuzzle (index));
                WatchButtonController.instance.ResetTresholdValuesForHighlightHintButton();


                // On game over the last-word check is stopped so no highlight is added during the
                // finish sequence.
                if (CheckGameOver ()) {

					if (co != null) {
						StopCoroutine (co);
					}
					GameOver ();

				}
				return;
			}
		}

		// A repeat extra word only pulses the bag; a new one is added, counted and saved.
		if (DictionaryController.instance.tdkdictionary.ContainsKey( collectedString)) {
			if (foundExtraWords.Contains (collectedString)) {

				StartCoroutine (PopulateFoundWordExtraWord ());
			} else {
                WatchButtonController.instance.ResetTresholdValuesForHighlightHintButton();
                if (GameDataController.instance.isFirstTimeExtraWord ()) {
					GameManager.instance.OpenExtraWordInformPanel ();
					WordBagButton.gameObject.SetActive (true);

				}
				foundExtraWords.Add (collectedString);
				// If this is the first extra word and no puzzle word is found yet, the dictionary
				// button appears now, since DecideCelebrate has not shown it.
				if (foundExtraWords.Count == 1) {
					if (instance.level.PuzzleWords.Sum (p => p.isFound ? 1 : 0) == 0)
						DictionaryController.instance.ShowDictionaryButton ();
				}
				StartCoroutine (PopulateWordExtraWord (collectedString));
				GameDataController.instance.SetPuzzleState ();

			}
			return;
		}

        // A miss lowers the wrong-word count in WatchButtonController, then plays the error sound
        // and shake.
        WatchButtonController.instance.DecreaseNumberOfWrongWord();
		//incorrect
		SoundManager.instance.WrongWord ();
		StartCoroutine ("PopulateNoWord");
	}

    

	/// <summary>
	/// When all but one puzzle word are in foundPuzzleWordIndexes, waits three seconds, finds the
	/// lowest index not in that list, one index per frame, and, once highestPuzzleIndex is above 1,
	/// replaces co with PopulateLastWordInPuzzle for that word. Any other count exits at once.
	/// </summary>
	public IEnumerator CheckLastWord ()
	{
		int foundword = -1;
		if (GameDataController.instance.foundPuzzleWordIndexes.Count == level.PuzzleWords.Count - 1) {
			yield return new WaitForSeconds (3f);
			for (int i = 0; i < level.PuzzleWords.Count; i++) {
				yield return null;
				if (!GameDataController.instance.foundPuzzleWordIndexes.Contains (i)) {
					foundword = i;
					break;
				}
			}
		}

		if (foundword != -1 && GameDataController.instance.highestPuzzleIndex > 1) {
			co = StartCoroutine (PopulateLastWordInPuzzle (level.PuzzleWords [foundword]));
		}
	}


	/// <summary>
	/// The flag goes straight into each button's enabled state, so true turns the buttons on and
	/// false turns them off; backButtonDisabled takes the opposite value, and with false the letter
	/// container stops receiving raycasts.
	/// </summary>
	void DisableGamePlayButtons (bool disable)
	{
		BackButton.enabled = disable;
		LevelButton.enabled = disable;
		SettingsButton.enabled = disable;
		ShuffleButton.enabled = disable;
		WordBagButton.enabled = disable;
		HintButton.enabled = disable;
		ShopButton.enabled = disable;
		DictionaryController.instance.dictionarybutton.GetComponent<Button>().enabled = disable;
		LetterContainerCanvasGroup.blocksRaycasts = disable;
		GameManager.instance.backButtonDisabled = !disable;
	}

	public void GameOver ()
	{
		
		// Level number for analytics is 1-based; buttons are switched off and the saved puzzle
		// state reset before the finish sequence starts.
		AnalyticsEvent.LevelComplete (GameDataController.instance.currentPuzzleIndex + 1);
		DisableGamePlayButtons (false);
		GameDataController.instance.ResetPuzzleState ();
		StartCoroutine (OpenFinishLevel ());

	}

	/// <summary>
	/// Adds the finished puzzle's score, taking the last puzzle in the list when currentPuzzleIndex
	/// is negative. From 1200 with a puzzle worth 50, the label runs to 1250 over one second and
	/// only then is the score stored and saved; OpenFinishLevel waits for this before advancing the
	/// index.
	/// </summary>
	private IEnumerator UpdateScore ()
	{
		int score = 0;
		if (GameDataController.instance.currentPuzzleIndex < 0) {
			score = GameDataController.instance.puzzleList [GameDataController.instance.puzzleList.Count - 1].score ();

		} else {
			score = GameDataController.instance.puzzleList [GameDataController.instance.currentPuzzleIndex].score ();
		}
		int fromscore = GameDataController.instance.score;
		int toscore = fromscore + score;
		SoundManager.instance.PlayIncreasePoint (1f);
		LeanTween.value (fromscore, toscore, 1f).setOnUpdate ((val) => {
			ScoreText.text = val.ToString ("N0");
		});
		yield return new WaitForSeconds (1f);
		GameDataController.instance.score = toscore;
		GameDataController.instance.SaveScore ();
	}

	/// <summary>
	/// Runs the end-of-level sequence: after 1.5 s it hides HUD buttons and controls, sweeps the
	/// grid away, shows the finish panel, pays score and extra-word coins on the newest puzzle,
	/// offers the city-finish reward when checkIsLevelFinished is negative, and lastly advances the
	/// puzzle index.
	/// </summary>
	public IEnumerator OpenFinishLevel ()
	{
		GameManager.instance.ActiveScreen = GameManager.Screens.LevelFinishPanel;
		extraWordPanel.transform.localScale = Vector2.zero;
		// checkIsLevelFinished is read before anything changes; its sign decides the city-finish
		// branch below.
		int control = GameDataController.instance.checkIsLevelFinished ();
		yield return new WaitForSeconds (1.5f);
		SoundManager.instance.PlaySoundFx ("finishpuzzle");
		StartCoroutine (HideButtons ());

		// On a replay of an older puzzle the word bag is hidden, since the extra-word payout below
		// is skipped there.
		if (GameDataController.instance.getPuzzleIndex (level) != GameDataController.instance.highestPuzzleIndex && GameDataController.instance.currentPuzzleIndex != -1) {
			HideButton (WordBagButton.gameObject);
		}
		DictionaryController.instance.HideDictionaryButton ();

		HideControlsPanel ();

		// Waits for the sweep, including its one-second pause, before returning cells to the pool.
		yield return StartCoroutine (clearGridAnimate ());
		StartCoroutine (clearGrid ());

		FinishLevelPanelLevelText.gameObject.SetActive(true);
		FinishLevelPanelUpplerlevel.gameObject.SetActive(true);
		FinishLevelEpisodeText.gameObject.SetActive(true);
		FinishLevelPanelUpplerlevel.text = level.puzzleUpperDisplay;
        FinishLevelPanelLevelText.text = level.puzzleName;
        FinishLevelPanel.SetActive(true);
        cityFinishCollectButton.gameObject.SetActive(false);
        cityFinishWatch2XButton.gameObject.SetActive(false);
        SoundManager.instance.PlaySoundFx("shuffleorposcard", .25f);
        LeanTween.value(0f, 1f, 0.4f).setDelay(0.5f).setOnUpdate((val) =>
        {
            FinishLevelPanel.gameObject.transform.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() => {
            FinishLevelPanel.transform.localScale = Vector2.one;
        });
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(0.5f);
		// Score and extra-word coins are paid only on the newest reached puzzle or when
		// currentPuzzleIndex is -1.
		if (GameDataController.instance.getPuzzleIndex(level) == GameDataController.instance.highestPuzzleIndex || GameDataController.instance.currentPuzzleIndex == -1)
		{
			yield return StartCoroutine (UpdateScore ());
			if (foundExtraWords.Count > 0)
			{
				yield return new WaitForSeconds(.25f);
				yield return StartCoroutine(UpdateCreditWithFoundWords());
				yield return new WaitForSeconds(.25f);
			}
		}

		// City-finish branch: only on the newest puzzle with a negative control value.
		if (control < 0 && GameDataController.instance.getPuzzleIndex (level) == GameDataController.instance.highestPuzzleIndex)
		{
			//CityFinishInfoPanel branch 
			yield return new WaitForSeconds (.5f);
			// Starts collapsed horizontally (x scale 0) and widens to full over 0.5 s.
			cityFinishInfoPanel.transform.localScale = new Vector2(0f, 1f);
			cityFinishInfoPanel.SetActive(true);

			LeanTween.scaleX(cityFinishInfoPanel, 1f, 0.5f).setOnComplete(() =>
			{
				cityFinishInfoPanel.transform.localScale = new Vector2(1f,1f);
			}).setEaseInBack();

			// Drops the last two characters of puzzleName: Paris 3 becomes Paris.
			string levelname = level.puzzleName.Substring(0, level.puzzleName.Length - 2);
			cityFinishInfoPanel.GetComponentInChildren<Text>().text = levelname + " BÖLÜMÜNÜ BİTİRDİN!";
            FinishLevelPanelLevelText.text = level.puzzleUpperDisplay;
            FinishLevelPanelUpplerlevel.gameObject.SetActive(false);
            FinishLevelEpisodeText.gameObject.SetActive(false);

			// Reward buttons start at zero scale and grow in after 0.5 s; each becomes clickable
			// only when its scale tween completes.
			cityFinishCollectButton.gameObject.transform.localScale = Vector2.zero;
			cityFinishWatch2XButton.gameObject.transform.localScale = Vector2.zero;


			yield return new WaitForSeconds(0.5f);
			//CollectCoinButton
			cityFinishCollectButton.GetComponentInChildren<Text>().text = "TOPLA " + RemoteConfigController.level_finish_gift_coin; 
			cityFinishCollectButton.gameObject.SetActive(true);
			
			LeanTween.scale(cityFinishCollectButton.gameObject, Vector2.one, .5f).setOnComplete(() =>
			{
				//enable buttons
				cityFinishCollectButton.enabled = true;
				cityFinishCollectButton.transform.localScale = Vector2.one;
				
			}).setEaseInBack();
			
			//watch video button 
			if (Advertisement.IsReady("rewardedVideo") || AdsController.instance.rewardBasedVideo.IsLoaded())
			{

                Analytics.CustomEvent("SectionComplete", new Dictionary<string, object>
                {
                    { "DoubleOfferLoaded", 1 }
                });

                // The double-reward button, offering twice level_finish_gift_coin, appears only if
                // a rewarded video is ready from either ad source; an analytics event records
                // which case happened.
                cityFinishWatch2XButton.GetComponentInChildren<Text>().text = "TOPLA " + RemoteConfigController.level_finish_gift_coin*2; 
				cityFinishWatch2XButton.gameObject.SetActive(true);
				LeanTween.scale(cityFinishWatch2XButton.gameObject, Vector2.one, .5f).setOnComplete(() =>
				{
					//enable buttons
					cityFinishWatch2XButton.enabled = true;
					cityFinishWatch2XButton.transform.localScale = Vector2.one;

				}).setEaseOutBack();
			}
            else
            {

                Analytics.CustomEvent("SectionComplete", new Dictionary<string, object>
                {
                    { "DoubleOfferNotLoaded", 1 }
                });

            }
			//hide usual buttons
			nextButton.SetActive(false);
			// The next and dictionary buttons stay hidden until a reward is collected;
			// cityFinishCollectButtonClicked and AfterGettingCoinFinishScreen bring them back.
			dictionarybutton.transform.localScale = Vector2.zero;
			shareWithFacebookButton.transform.localScale = Vector2.zero;
		}
		else
		{
            // Normal finish: the next button scales in, then pulses endlessly through
            // nextButtonanim until CloseFinishLevel cancels it.
            nextButton.SetActive(true);
            SoundManager.instance.PlaySoundFx("pop", .2f);
			LeanTween.scale(nextButton, Vector2.one, .5f).setOnComplete(() =>
			{
				nextButtonanim = LeanTween.scale(nextButton, new Vector2(1.15f, 1.15f), 1.35f).setEaseInExpo().setLoopPingPong();
			}).setEaseInBack();
			LeanTween.scale(dictionarybutton, Vector2.one, .5f).setOnComplete(() =>
			{
				dictionarybutton.transform.localScale = Vector2.one;
			}).setEaseInBack();
		}
		if (GameDataController.instance.isTimeToOpenRatePanel())
		{
			GameObject.FindObjectOfType<RateController>().OpenRatePanel();
		}

        LeaderBoardManager.instance.ReportScore(GameDataController.instance.score);

        // Advancing comes last, so everything above still sees the finished puzzle's index.
        GameDataController.instance.IncreaseCurrentPuzzleIndex();
	}

	public void OnCityFinishCollectButtonClicked()
	{
		// Both reward buttons are disabled together so only one reward path can be taken.
		cityFinishCollectButton.enabled = false;
        cityFinishWatch2XButton.enabled = false;
        StartCoroutine(cityFinishCollectButtonClicked());
	}

	public void OnCityFinishWatch2XButtonClicked()
	{
		// Hands off to ShopController with the FinishPuzzle2X source, which tells it which reward
		// the video pays.
		cityFinishWatch2XButton.enabled = false;
		cityFinishWatch2XButton.gameObject.SetActive(false);
		ShopController.instance.rewardedVideoSource = RewardedVideoSource.FinishPuzzle2X;
		ShopController.instance.WatchRevardedVideo();
	}

    /// <summary>
    /// Closes the city-finish panels after 1.5 s and brings back the next and dictionary buttons,
    /// the same end state the collect path reaches.
    /// </summary>
    public IEnumerator AfterGettingCoinFinishScreen()
    {

        yield return new WaitForSeconds(1.5f);
        cityFinishInfoPanel.SetActive(false);
        cityFinishCollectButton.gameObject.SetActive(false);
        cityFinishWatch2XButton.gameObject.SetActive(false);
        nextButton.SetActive(true);
        SoundManager.instance.PlaySoundFx("pop", .2f);
        LeanTween.scale(nextButton, Vector2.one, .5f).setOnComplete(() =>
        {
            nextButtonanim = LeanTween.scale(nextButton, new Vector2(1.15f, 1.15f), 1.35f).setEaseInExpo().setLoopPingPong();
        }).setEaseInBack();
        LeanTween.scale(dictionarybutton, Vector2.one, .5f).setOnComplete(() =>
        {
            dictionarybutton.transform.localScale = Vector2.one;
        }).setEaseInBack();
    }

    /// <summary>
    /// Animates nine coins from the collect button to the shop while the label rises in equal
    /// shares of the gift, then after one second adds the full gift to credit, saves and restores
    /// the normal finish buttons. With a gift of 90, each landing coin adds 10 to the shown value.
    /// </summary>
    private IEnumerator cityFinishCollectButtonClicked() {

		yield return new WaitForSeconds(.5f);

		Vector3 canvasScale = this.ShopButton.GetComponentInParent<Canvas>().transform.localScale;
		float wix = ShopButton.GetComponent<RectTransform>().rect.width / 2f * canvasScale.x;
		float wiy = ShopButton.GetComponent<RectTransform>().rect.height / 2f * canvasScale.y;
		Vector2 shopposition = (Vector2)ShopButton.transform.position + new Vector2(-wix, wiy);


		wiy = cityFinishCollectButton.GetComponent<RectTransform>().rect.height / 2f * canvasScale.y;
		Vector2 coinpos1 = (Vector2)cityFinishCollectButton.transform.position+ new Vector2(0f, wiy);
		// rand is between a tenth and an eighth of screen width and sets both middle path points,
		// shared by all coins.
		var rand = UnityEngine.Random.Range(Screen.width / 10, Screen.width / 8);
		
		Vector3 coinpos2 = new Vector3(shopposition.x + rand/2,shopposition.y + rand/2,0f);
		Vector2 coinpos3 =  (Vector2)cityFinishCollectButton.transform.position+ new Vector2(rand,rand);
		// The shown value is a float copy so fractional shares such as 100 / 9 = 11.1 can add up;
		// N0 rounds it for the label.
		float floatcredit = GameDataController.instance.credit;
		var giftCoinCount = RemoteConfigController.level_finish_gift_coin;
        SoundManager.instance.PlaySoundFx("coinfirst");

        var coincount = 9;

		for (int i = 0; i < coincount; i++)
		{
			Image coin = Instantiate<Image>(CoinImageWidth, coinpos1, Quaternion.identity);
			coin.transform.SetParent(this.ShopButton.GetComponentInParent<Canvas>().transform);
			coin.transform.position = coinpos1;

			coin.transform.localScale = Vector2.one;

			Vector3[] halfPath = new Vector3[]
			{
				coinpos1,
				coinpos2,
				coinpos3,
				shopposition
			};

			LeanTween.move(coin.gameObject, halfPath, 0.5f).setEaseInQuad().setOnComplete(() =>
			{
                SoundManager.instance.PlayIncreaseCoin(0.5f);
                Destroy(coin.gameObject, 0.1f);
                SoundManager.instance.PlayIncreaseCoin(0.75f);
                floatcredit += (giftCoinCount / (float)coincount);

                this.ShopButton.GetComponentInChildren<Text>().text = floatcredit.ToString("N0");
			});

			// Coins leave one frame apart.
			yield return null;
		}
		

		yield return new WaitForSeconds(1f);
		// The stored credit changes only here, once, by the full gift; the per-coin steps above
		// touch the label only.
		GameDataController.instance.credit += giftCoinCount;
        GameDataController.instance.SaveCredit();
		this.ShopButton.GetComponentInChildren<Text>().text = GameDataController.instance.credit.ToString("N0");

		//close cityfinish panels
		cityFinishInfoPanel.SetActive(false);
		cityFinishCollectButton.gameObject.SetActive(false);
		cityFinishWatch2XButton.gameObject.SetActive(false);
        nextButton.SetActive(true);
        SoundManager.instance.PlaySoundFx("pop", .2f);
        LeanTween.scale(nextButton, Vector2.one, .5f).setOnComplete(() =>
        {
            nextButtonanim = LeanTween.scale(nextButton, new Vector2(1.15f, 1.15f), 1.35f).setEaseInExpo().setLoopPingPong();
        }).setEaseInBack();
        LeanTween.scale(dictionarybutton, Vector2.one, .5f).setOnComplete(() =>
        {
            dictionarybutton.transform.localScale = Vector2.one;
        }).setEaseInBack();

    }


    /// <summary>
    /// Returns the finish screen to its hidden start state: score holder at half scale, next-button
    /// pulse cancelled, next, dictionary and share buttons at zero scale, and the finish and
    /// city-finish panels off.
    /// </summary>
    public void CloseFinishLevel ()
	{
		ScoreText.transform.parent.localScale = new Vector2 (.5f, .5f);
		if (nextButtonanim != null) {
			LeanTween.cancel (nextButtonanim.id);
		}

		nextButton.transform.localScale = Vector2.zero;
		nextButton.SetActive(false);
		dictionarybutton.transform.localScale = Vector2.zero;
		shareWithFacebookButton.transform.localScale = Vector2.zero;
		FinishLevelPanel.SetActive(false);
		FinishLevelPanel.transform.localScale = Vector2.zero;

		cityFinishInfoPanel.SetActive(false);
		cityFinishCollectButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the HUD at the finish; the shop button stays, as reward coins fly to it, and the word
	/// bag stays while extra words remain to pay out.
	/// </summary>
	public IEnumerator HideButtons ()
	{
		LevelNameText.gameObject.SetActive (false);
		HideButton (BackButton.gameObject);
		HideButton (LevelButton.gameObject );
        // A watch button still counting down is cancelled and hidden, and its flag cleared.
        if (WatchButtonController.instance.showWathcButtonInGame)
        {
            

            LeanTween.cancel (WatchButtonInGame.gameObject);
			HideButton (WatchButtonInGame.gameObject);
			WatchButtonController.instance.showWathcButtonInGame = false;
		}
		if (foundExtraWords.Count == 0) {
			HideButton (WordBagButton.gameObject);
		}

		HideButton (ShuffleButton.gameObject);
		HideButton (HintButton.gameObject);


		yield return null;

	}

	/// <summary>
	/// Tweens scale to zero over 0.35 s and forces exact zero at the end; ShowButton is the
	/// reverse.
	/// </summary>
	public void HideButton (GameObject g)
	{
		LeanTween.scale (g, Vector2.zero, 0.35f).setOnComplete (() => {
			g.transform.localScale = Vector2.zero;
		});
	}

	/// <summary>
	/// Unlike HideButtons, this also scales in the shop button.
	/// </summary>
	public IEnumerator ShowButtons ()
	{
		LevelNameText.gameObject.SetActive (true);
        
        ShowButton (ShopButton.gameObject);
		ShowButton (BackButton.gameObject);
		ShowButton (LevelButton.gameObject);
		ShowButton (WordBagButton.gameObject);
		ShowButton (ShuffleButton.gameObject);
		ShowButton (HintButton.gameObject);


		yield return null;
	}

	public void ShowButton (GameObject g)
	{
		LeanTween.scale (g, Vector2.one, 0.35f).setOnComplete (() => {
			g.transform.localScale = Vector2.one;
		});
	}

	/// <summary>
	/// Scales the letter container and its background back to full size over 0.5 s; both are found
	/// by child name under ControlsPanel.
	/// </summary>
	public void ShowControlsPanel ()
	{
		if (isTestModeOn) {
			hintText.gameObject.SetActive (true);
			hintText.text = level.PuzzleWords.Where (q => q.isFound == false).First ().word;
		} else {
			hintText.gameObject.SetActive (false);
		}
		LeanTween.scale (ControlsPanel.transform.Find ("LetterContainer").gameObject, Vector2.one, 0.5f);
		LeanTween.scale (ControlsPanel.transform.Find ("LetterContainerBG").gameObject, Vector2.one, 0.5f);
	}

	/// <summary>
	/// Shrinks the letter container and background to zero over 0.5 s, the reverse of
	/// ShowControlsPanel.
	/// </summary>
	public void HideControlsPanel ()
	{
		if (isTestModeOn) {
			hintText.gameObject.SetActive (false);
		} else {
			hintText.gameObject.SetActive (false);

		}
		LeanTween.scale (ControlsPanel.transform.Find ("LetterContainer").gameObject, Vector2.zero, 0.5f);
		LeanTween.scale (ControlsPanel.transform.Find ("LetterContainerBG").gameObject, Vector2.zero, 0.5f);
	}

	/// <summary>
	/// Toggles the extra-words panel: at zero scale it opens, disabling the other HUD buttons and
	/// the back button and refreshing the list text; otherwise it closes and re-enables them. Scale
	/// and alpha tween together over 0.5 s.
	/// </summary>
	public void ShowExtraWordsPanel ()
	{
		SoundManager.instance.PlayButtonClick ();
		float from;
		float to;
		LeanTweenType tweenType = LeanTweenType.easeOutBack;
		// Places the panel just above the bag at the bag's x: a bag 120 high at y 40 puts the
		// panel at y 160.
		float height = this.WordBagButton.GetComponent<RectTransform> ().rect.height + this.WordBagButton.GetComponent<RectTransform> ().anchoredPosition.y;
		extraWordPanel.GetComponent<RectTransform> ().anchoredPosition =
				new Vector2 (this.WordBagButton.GetComponent<RectTransform> ().anchoredPosition.x, height);

		// Exact zero scale is the closed state that OpenFinishLevel and a finished close leave; a
		// panel caught mid-tween counts as open.
		if (extraWordPanel.transform.localScale == Vector3.zero) {
			GameManager.instance.backButtonDisabled = true;
			SettingsButton.enabled = false;
			BackButton.enabled = false;
			ShuffleButton.enabled = false;
			HintButton.enabled = false;
			ShopButton.enabled = false;
			from = 0f;
			to = 1f;

			extraWordText.text = string.Join (", ", foundExtraWords.ToArray ());

		} else {
			from = 1f;
			to = 0f;
			tweenType = LeanTweenType.easeInBack;
			GameManager.instance.backButtonDisabled = false;
			SettingsButton.enabled = true;
			BackButton.enabled = true;
			ShuffleButton.enabled = true;
			HintButton.enabled = true;
			ShopButton.enabled = true;
		}
		CanvasGroup cg = extraWordPanel.GetComponent<CanvasGroup> ();
		LeanTween.value (from, to, 0.5f).setEase (tweenType).setOnUpdate ((val) => {
			extraWordPanel.transform.localScale = new Vector2 (val, val);
			cg.alpha = val;
		});

	}

	/// <summary>
	/// Always closes from full scale, re-enabling what the open branch of ShowExtraWordsPanel
	/// disabled.
	/// </summary>
	public void HideExtraWordsPanel ()
	{
		GameManager.instance.backButtonDisabled = false;

		SettingsButton.enabled = true;
		BackButton.enabled = true;
		ShuffleButton.enabled = true;
		HintButton.enabled = true;
		ShopButton.enabled = true;
		CanvasGroup cg = extraWordPanel.GetComponent<CanvasGroup> ();
		LeanTween.value (1f, 0f, 0.5f).setEaseInBack ().setOnUpdate ((val) => {
			extraWordPanel.transform.localScale = new Vector2 (val, val);
			cg.alpha = val;
		});

	}
}
