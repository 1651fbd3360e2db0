/*
 * Builds the tappable letter row from the level's letters and reshuffles it in place. Each letter
 * is an instantiated prefab with LetterTouch added, and its name and Text are both set to the
 * letter. Shuffle permutes the texts across the same objects rather than moving the objects, then
 * pops each one back in with a scale tween.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILetterController : MonoBehaviour
{
    public static UILetterController instance = null;
    public GameObject letterPrefab;

    void Awake()
    {
        instance = this;
    }

    private Transform LetterContainer
    {
        get { return LevelManager.instance.ControlsPanel.transform.Find("LetterContainer"); }
    }

    public void InitLettersForGame()
    {
        Transform container = LetterContainer;
        while (container.childCount > 0)
        {
            GameObject old = container.GetChild(0).gameObject;
            // Destroy takes effect only at the end of the frame. Without detaching first,
            // childCount would never drop and this loop would not end.
            old.transform.SetParent(null);
            Destroy(old);
        }
        foreach (char c in LevelManager.instance.level.LettersInPuzzle)
        {
            GameObject letter = Instantiate(letterPrefab);
            letter.AddComponent<LetterTouch>();
            letter.transform.SetParent(container, false);
            SetLetter(letter, c.ToString());
        }
    }

    public void Shuffle()
    {
        SoundManager.instance.PlayButtonClick();
        Transform container = LetterContainer;
        string[] letters = new string[container.childCount];
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i] = container.GetChild(i).GetComponent<Text>().text;
        }
        string before = string.Concat(letters);
        // A Fisher-Yates pass repeats until the order differs from before. The exception is when
        // every letter is the same: no different order exists, and repeating would never end.
        do
        {
            for (int i = letters.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                string t = letters[i];
                letters[i] = letters[j];
                letters[j] = t;
            }
        }
        while (string.Concat(letters) == before && letters.Distinct().Count() > 1);

        for (int i = 0; i < letters.Length; i++)
        {
            GameObject letter = container.GetChild(i).gameObject;
            SetLetter(letter, letters[i]);
            letter.transform.localScale = Vector2.zero;
            LeanTween.scale(letter, Vector2.one, 0.25f).setEaseOutBack();
        }
    }

    private void SetLetter(GameObject letter, string text)
    {
        letter.name = text;
        letter.GetComponent<Text>().text = text;
    }
}
