/*
 * While running, guides the player through the level's first puzzle word. Each frame it compares
 * the traced string with that word and shows which letter to touch or slide to next. It also moves
 * the hand onto a matching letter that is not yet traced. It stops and hides the panel once word 0
 * is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public static TutorialController instance = null;
    public GameObject tutorialPanel;
    public GameObject hand;
    public Text infoText;
    private bool running;
    private string shownFor;

    void Awake()
    {
        instance = this;
    }

    public void StartTutorial()
    {
        running = true;
        shownFor = null;
        tutorialPanel.SetActive(true);
    }

    void Update()
    {
        if (!running)
        {
            return;
        }
        if (LevelManager.instance.level.PuzzleWords[0].isFound || GameDataController.instance.foundPuzzleWordIndexes.Contains(0))
        {
            running = false;
            tutorialPanel.SetActive(false);
            return;
        }

        string collected = TraceManager.instance.CollectedString;
        // Redraws only when the traced string changes, and because shownFor is reset to null, the
        // first frame always draws.
        if (collected == shownFor)
        {
            return;
        }
        shownFor = collected;

        string word = LevelManager.instance.level.PuzzleWords[0].word;
        // Example: for the word KAR, a trace of KA gives next 2, so the hint points at R; a trace
        // of KX is not a prefix, so the hint restarts at 0.
        int next = word.StartsWith(collected, System.StringComparison.Ordinal) ? collected.Length : 0;
        if (next == word.Length)
        {
            infoText.text = "ŞİMDİ PARMAĞINI KALDIR!";
            return;
        }

        string letter = word[next].ToString();
        infoText.text = next == 0 ? "\"" + word + "\" İÇİN \"" + letter + "\" HARFİNE DOKUN" : "PARMAĞINI \"" + letter + "\" HARFİNE KAYDIR";
        foreach (Transform child in LevelManager.instance.ControlsPanel.transform.Find("LetterContainer"))
        {
            if (child.GetComponent<Text>().text == letter && !TraceManager.instance.IsTraced(child.gameObject))
            {
                hand.transform.position = child.position;
                break;
            }
        }
    }
}
