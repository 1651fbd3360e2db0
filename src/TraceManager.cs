/*
 * Tracks the letters a player drags across with the pointer. LetterTouch forwards pointer down,
 * enter and up to the shared instance. The instance enlarges each traced letter and rebuilds the
 * word shown in the collected-string panel. On release it hands that word to LevelManager for
 * lookup. Dragging back onto the second-to-last letter undoes the last one, and a letter already
 * in the trace is not added again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TraceManager : MonoBehaviour
{
    public static TraceManager instance = null;
    /// <summary>
    /// The concatenated text of the traced letters, which the tutorial and watch-button code also
    /// read.
    /// </summary>
    public string CollectedString = string.Empty;
    private readonly List<GameObject> tracedLetters = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void InitTraceManger()
    {
        ClearTracedLetters();
        CollectedString = string.Empty;
        LevelManager.instance.CollectedStringPanel.gameObject.SetActive(false);
    }

    public bool IsTraced(GameObject letter)
    {
        return tracedLetters.Contains(letter);
    }

    public void StartTrace(GameObject letter)
    {
        ClearTracedLetters();
        GameObject panel = LevelManager.instance.CollectedStringPanel.gameObject;
        // Stops any tween still running on the panel and restores full scale, so a tween left from
        // an earlier trace cannot keep changing it.
        LeanTween.cancel(panel);
        panel.transform.localScale = Vector2.one;
        panel.SetActive(true);
        AddLetter(letter);
    }

    public void EnterLetter(GameObject letter)
    {
        int count = tracedLetters.Count;
        if (count == 0)
        {
            return;
        }
        // Example: with A, B and C traced, entering B again drops C, restores C's scale and leaves
        // AB.
        if (count > 1 && tracedLetters[count - 2] == letter)
        {
            tracedLetters[count - 1].transform.localScale = Vector2.one;
            tracedLetters.RemoveAt(count - 1);
            ShowCollectedString();
        }
        else if (!tracedLetters.Contains(letter))
        {
            AddLetter(letter);
        }
    }

    public void EndTrace()
    {
        if (tracedLetters.Count == 0)
        {
            return;
        }
        ClearTracedLetters();
        // The letters are reset before the lookup, but CollectedString is cleared only afterwards,
        // so code run by the lookup can still read the word.
        LevelManager.instance.LookUpWordInPuzzle(CollectedString);
        CollectedString = string.Empty;
    }

    private void AddLetter(GameObject letter)
    {
        tracedLetters.Add(letter);
        letter.transform.localScale = new Vector2(1.2f, 1.2f);
        ShowCollectedString();
    }

    private void ShowCollectedString()
    {
        CollectedString = string.Concat(tracedLetters.Select(l => l.GetComponent<Text>().text));
        LevelManager.instance.CollectedStringPanel.GetComponentInChildren<Text>().text = CollectedString;
    }

    private void ClearTracedLetters()
    {
        foreach (GameObject letter in tracedLetters)
        {
            // The check skips letters destroyed since they were traced, such as when the letter
            // row is rebuilt.
            if (letter != null)
            {
                letter.transform.localScale = Vector2.one;
            }
        }
        tracedLetters.Clear();
    }
}

public class LetterTouch : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        TraceManager.instance.StartTrace(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TraceManager.instance.EnterLetter(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TraceManager.instance.EndTrace();
    }
}
