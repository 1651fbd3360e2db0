/*
 * Sets up one puzzle button in a sub-level grid. A puzzle past the highest reached index shows a
 * lock tinted with the level color; any other puzzle lays its letters out in a radial layout and
 * opens gameplay when clicked. The puzzle at the highest index gets a highlight background and
 * white letters. setUp starts the coroutine, and the button pops in after the given delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using WordGame;

public class PuzzleButton : MonoBehaviour {
    public Button buttonComponent;
    public Image lockImage;
    public RadialLayout radialLayout;
    public Color lastPuzzleBg;
    public int Index;
    public GameObject letterPrefab;


    private IEnumerator setUpCR(Puzzle p, float delay) {
        // The button starts at zero scale so the delayed tween at the end grows it into view.
        buttonComponent.transform.localScale = Vector2.zero;

        Index = GameDataController.instance.getPuzzleIndex(p);
        if (Index > GameDataController.instance.highestPuzzleIndex) {

            lockImage.gameObject.SetActive(true);
            // A six-character color without a hash gets one, so "FF8800" becomes "#FF8800", and
            // the change is written back to the puzzle asset.
            if (!p.LevelColor.StartsWith("#") && p.LevelColor.Length == 6) {
                p.LevelColor = "#" + p.LevelColor;
            }
            Color c;
            // Any color string that fails to parse falls back to black.
            if (!ColorUtility.TryParseHtmlString(p.LevelColor, out c)) {
                c = Color.black;
            }
            lockImage.color = c;
            lockImage.transform.Find("Lock").gameObject.GetComponentInChildren<Image>().color = c;
        } else {
            
            yield return null;
            lockImage.gameObject.SetActive(false);
            radialLayout.gameObject.SetActive(true);
            SetRadialLayout(p);
            // The letters come from the shared puzzle list entry at Index, which getPuzzleIndex
            // matched to p.
            foreach (char item in GameDataController.instance.puzzleList[Index].LettersInPuzzle.ToCharArray()) {
                GameObject go = Instantiate(letterPrefab);
                go.transform.SetParent(radialLayout.transform, false);
                go.GetComponent<Text>().text = item.ToString();
            }
            if (Index == GameDataController.instance.highestPuzzleIndex) {
                GetComponent<Image>().color = lastPuzzleBg;
                int childCount = radialLayout.transform.childCount;
                for (int i = 0; i < childCount; ++i) {
                    var child = radialLayout.transform.GetChild(i);
                    child.GetComponent<Text>().color = Color.white;
                }
            }
        }
        LeanTween.scale(buttonComponent.gameObject, Vector2.one, 0.4f).setDelay(delay);
    }

    public void setUp(Puzzle p, float delay) {
        StartCoroutine(setUpCR(p, delay));
    }

    public void ClearRadialLayout(Puzzle p) {
        while (radialLayout.transform.childCount > 0) {
            GameObject toRemove = radialLayout.transform.GetChild(0).gameObject;
            toRemove.transform.SetParent(null);
            Destroy(toRemove);
        }
    }

    public void SetRadialLayout(Puzzle p) {

        // This listener is added only from the unlocked branch of setUpCR, so a locked button
        // never opens a puzzle.
        buttonComponent.onClick.AddListener(OpenPuzzle);
        letterPrefab.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        radialLayout.fDistance = 85;

    }

    public void OpenPuzzle() {
        GameDataController.instance.currentPuzzleIndex = Index;
        // Saved puzzle progress is reset only when the opened puzzle differs from the one whose
        // state was saved.
        if (GameDataController.instance.PuzzleIndexToSave != GameDataController.instance.currentPuzzleIndex) {
            GameDataController.instance.ResetPuzzleState();
        }
        LevelManager.instance.OpenLevel();
        SoundManager.instance.PlayButtonClick();
        GameManager.instance.LevelMenuToGamePlay();
        GameManager.instance.prescreen = GameManager.PreviousScreen.SubLevelScreen;
        GameManager.instance.ActiveScreen = GameManager.Screens.Gameplayscreen;
    }
}
