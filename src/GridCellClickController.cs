/*
 * Turns a swipe over a grid cell into a dictionary lookup; the longer axis of the swipe picks the
 * cell's horizontal or vertical word.
 */
using UnityEngine;

public class GridCellClickController : MonoBehaviour
{
    public static GridCellClickController instance = null;
    public Vector2 touchPositonStart;
    public Vector2 touchPositonEnd;
    public GridCellController gcc;

    void Awake()
    {
        instance = this;
    }

    public void HandleSwipe()
    {
        Vector2 swipe = touchPositonEnd - touchPositonStart;
        string word = null;
        if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
        {
            word = gcc.HorizontalWord;
        }
        else if (Mathf.Abs(swipe.y) > Mathf.Abs(swipe.x))
        {
            word = gcc.VerticalWord;
        }
        // The cell is cleared, so every swipe needs gcc set again first.
        gcc = null;

        // The dictionary opens only for a puzzle word already found.
        if (!string.IsNullOrEmpty(word) && LevelManager.instance.level.PuzzleWords.Exists(w => w.word == word && w.isFound))
        {
            DictionaryController.instance.OpenDictionaryPanelForWord(word);
        }
    }
}
