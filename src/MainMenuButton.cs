/*
 * Drives one level button on the main menu. Each time the button is enabled, it scans the shared
 * puzzle list to decide whether its level is locked and how much of it is solved, then shows
 * either the lock or the background image, plus a percentage for the level in progress. When the
 * game data flags this level as the one to open, the button plays an unlock sequence, first
 * running the passport stamp animation if the pending upper level has no stored stamp. Clicks open
 * the level's sub-level panel. The shared state lives in the GameDataController singleton, whose
 * willOpenSubLevel and willOpenUpperLevel flags this button reads and clears.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainMenuButton : MonoBehaviour {
    public GameObject GridLayout, GridLayoutBG;
    public Button buttonComponent;
    public string puzzleLevelName;
    public GameObject PuzzleButtonPrefab;
    public Text percentageText;
    /// <summary>
    /// Both flags are recomputed by setPercentage on every enable, and both start false there.
    /// </summary>
    private bool isTextShown, locked;
    private float percentage;
    public Text headerText;

    private void Start() {

    }

    private void OnEnable() {
        // This runs as a coroutine so the unlock sequence can wait on the passport animation and
        // on its timed pauses.
        StartCoroutine(OnEnableCall());
    }

    private void OnDisable() {
        // Zeroing the scale lets the next enable's scale tween grow the text from nothing.
        if (percentageText.gameObject.activeSelf) {
            percentageText.gameObject.transform.localScale = Vector2.zero;
        }
    }

    private System.Collections.IEnumerator OnEnableCall() {

        setPercentage();
        // The click listener is only attached in the else branch, so a locked button never
        // responds to clicks.
        if (locked) {
            gameObject.transform.Find("lockImage").gameObject.SetActive(true);
            gameObject.transform.Find("bgImage").gameObject.SetActive(false);
        } else {
            // The unlock sequence runs only when the player is on the highest reached puzzle and
            // this level is the one flagged to open.
            if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.currentPuzzleIndex && GameDataController.instance.willOpenSubLevel == puzzleLevelName) {
                // The flag is cleared before any waiting, so a later enable does not replay the
                // unlock.
                GameDataController.instance.willOpenSubLevel = string.Empty;
                //Check If Passport Animation Is Not Open
                if (GameDataController.instance.willOpenUpperLevel != string.Empty && string.IsNullOrEmpty(PlayerPrefs.GetString("Stamped-" + GameDataController.instance.willOpenUpperLevel, string.Empty))) {
                    // The "Stamped-" key is written by PassportController.setCityAsStamped, so an
                    // empty value means this upper level has not been stamped yet.
                    yield return StartCoroutine(FindObjectOfType<PassportController>().Animate(GameDataController.instance.willOpenUpperLevel));
                    GameDataController.instance.willOpenUpperLevel = string.Empty;
                }

                yield return new WaitForSeconds(1f);
                GameObject bgImage = gameObject.transform.Find("bgImage").gameObject;
                GameObject lockImage = gameObject.transform.Find("lockImage").gameObject;
                // The lock is shown and spun through 720 degrees, two full turns, before the
                // background appears a second later.
                lockImage.SetActive(true);
                SoundManager.instance.PlaySoundFx("lock");
                LeanTween.rotateZ(lockImage, 720, 0.7f)
                    .setOnComplete(() => {});
                yield return new WaitForSeconds(1f);
                bgImage.SetActive(true);
                if (isTextShown) {
                    percentageText.gameObject.SetActive(true);
                    // The P0 format shows the fraction as a whole percent in the current culture,
                    // so 0.4 shows as 40 percent.
                    percentageText.text = percentage.ToString("P0");
                    LeanTween.scale(percentageText.gameObject, Vector2.one, 0.5f).setEaseOutBack();
                }

            } else {
                gameObject.transform.Find("bgImage").gameObject.SetActive(true);
                gameObject.transform.Find("lockImage").gameObject.SetActive(false);
                if (isTextShown) {
                    percentageText.gameObject.SetActive(true);
                    percentageText.text = percentage.ToString("P0");
                    LeanTween.scale(percentageText.gameObject, Vector2.one, 0.5f).setEaseOutBack();
                }
                // This branch handles the flagged level when the player is not on the highest
                // puzzle. The city is stamped only if its key is still empty, and when
                // highestPuzzleIndex equals the puzzle count, the game-over panel opens after the
                // stamp.
                if (GameDataController.instance.willOpenSubLevel == puzzleLevelName) {
                    if (GameDataController.instance.willOpenUpperLevel != string.Empty && //Check If Passport Animation Is Not Open
                        string.IsNullOrEmpty(PlayerPrefs.GetString("Stamped-" + GameDataController.instance.willOpenUpperLevel, string.Empty))) {
                        // Here the flag is cleared only inside the stamp branch, so it stays set
                        // when the city already has a stamp.
                        GameDataController.instance.willOpenSubLevel = string.Empty;
                        yield return StartCoroutine(FindObjectOfType<PassportController>().Animate(GameDataController.instance.willOpenUpperLevel));
                        if (GameDataController.instance.highestPuzzleIndex == GameDataController.instance.puzzleList.Count) {
                            FindObjectOfType<PassportController>().OpenGameOverPanel();
                        }
                    }
                }
            }

            // Removing the old listeners first keeps repeated enables from stacking several
            // HandleClick calls on one click.
            buttonComponent.onClick.RemoveAllListeners();
            buttonComponent.onClick.AddListener(HandleClick);
        }
        yield return null;
    }

    private System.Collections.IEnumerator OnDisableCall() {
        if (percentageText.gameObject.activeSelf) {
            percentageText.gameObject.transform.localScale = Vector2.zero;
        }
        yield return null;
    }

    private void ClearLayout() {
        // Detaching each child before Destroy drops it from childCount at once, because Destroy
        // only takes effect at frame end; without the detach, this loop would never see the count
        // fall.
        while (GridLayout.transform.childCount > 0) {
            GameObject toRemove = GridLayout.transform.GetChild(0).gameObject;
            toRemove.transform.SetParent(null);
            Destroy(toRemove);
        }
    }

    public void HandleClick() {
        SoundManager.instance.PlaySoundFx("pop");
        GameManager.instance.OpenSubLevelPanel(puzzleLevelName);
    }

    /// <summary>
    /// Puzzles below highestPuzzleIndex count as solved. With a level spanning indices 10..19 and
    /// highest 14, 4 of 10 are found and percentage is 0.4.
    /// </summary>
    private void setPercentage() {
        isTextShown = false;
        locked = false;
        int numberOfFoundPuzzles = 0;
        int numberOfPuzzles = 0;
        bool isFirst = true;
        //Find the index of the first puzzle in the list with targerted levelname
        int first = 0;
        int last = 0;
        for (int i = 0; i < GameDataController.instance.puzzleList.Count; i++) {
            if (GameDataController.instance.puzzleList[i].puzzleLevel == puzzleLevelName) {
                if (isFirst) {
                    isFirst = false;
                    first = i;
                    // A level whose first puzzle lies beyond the highest reached index is locked,
                    // and the early return leaves percentage unchanged.
                    if (i > GameDataController.instance.highestPuzzleIndex) {
                        locked = true;
                        return;
                    }
                }
                numberOfPuzzles++;
                if (i < GameDataController.instance.highestPuzzleIndex) {
                    numberOfFoundPuzzles++;
                }
                last = i;
            }
        }
        // The text is shown only for the level whose range contains highestPuzzleIndex; for
        // example, indices 10..19 with a highest of 14 qualify, while a fully solved earlier level
        // does not.
        if (first <= GameDataController.instance.highestPuzzleIndex && last >= GameDataController.instance.highestPuzzleIndex) {
            isTextShown = true;
        }
        // isFirst stays true when no puzzle has this level name, which also avoids showing a 0/0
        // percentage.
        locked |= isFirst;//Will occur if no puzzle of targeted levelname exist
        // The float cast avoids integer division, which would give 0 for every partly solved
        // level.
        percentage = (float)numberOfFoundPuzzles / numberOfPuzzles;
    }
}
