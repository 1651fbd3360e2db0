/*
 * Shows word meanings from a dictionary loaded once in Awake from the Config/tdksozluk JSON
 * resource. The panel has two pages. One lists the level's found words: puzzle words marked found,
 * followed by found extra words. The other shows one meaning. forOneWord records whether the panel
 * opened straight onto a single meaning, which decides whether Back returns to the list or closes
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WordGame;

public class DictionaryController : MonoBehaviour
{
    public static DictionaryController instance = null;
    public Dictionary<string, string> tdkdictionary = new Dictionary<string, string>();
    public GameObject dictionarybutton;
    public GameObject dictionaryPanel;
    public GameObject wordListPage;
    public Transform wordListContent;
    public GameObject wordButtonPrefab;
    public GameObject meaningPage;
    public Text wordText;
    public Text meaningText;
    public bool forOneWord;
    private GameManager.Screens previousScreen;

    void Awake()
    {
        instance = this;
        TDKSozluk data = JsonUtility.FromJson<TDKSozluk>(Resources.Load<TextAsset>("Config/tdksozluk").text);
        foreach (TDKSozlukItem item in data.items)
        {
            // The first entry for a key wins, and later duplicates are skipped instead of making
            // Dictionary.Add throw.
            if (!tdkdictionary.ContainsKey(item.key))
            {
                tdkdictionary.Add(item.key, item.value);
            }
        }
    }

    public void ShowDictionaryButton()
    {
        LeanTween.cancel(dictionarybutton);
        LevelManager.instance.ShowButton(dictionarybutton);
    }

    public void HideDictionaryButton()
    {
        LeanTween.cancel(dictionarybutton);
        LevelManager.instance.HideButton(dictionarybutton);
    }

    public void OpenDictionaryPanel()
    {
        SoundManager.instance.PlayButtonClick();
        forOneWord = false;
        FillWordList();
        OpenPanel();
        ShowWordList();
    }

    public void OpenDictionaryPanelForWord(string word)
    {
        SoundManager.instance.PlayButtonClick();
        forOneWord = true;
        OpenPanel();
        ShowMeaning(word);
    }

    public void Back()
    {
        if (forOneWord)
        {
            CloseDictionaryPanel();
            return;
        }
        SoundManager.instance.PlayButtonClick();
        ShowWordList();
    }

    public void CloseDictionaryPanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(dictionaryPanel, previousScreen);
    }

    private void OpenPanel()
    {
        // The screen active before opening is kept and restored by CloseDictionaryPanel.
        previousScreen = PopupPanel.Open(dictionaryPanel, GameManager.Screens.DictionaryPanelMain);
    }

    private void FillWordList()
    {
        // Each old entry is detached before Destroy, which is deferred. Without that, childCount
        // would not drop and this loop would never end.
        while (wordListContent.childCount > 0)
        {
            GameObject old = wordListContent.GetChild(0).gameObject;
            old.transform.SetParent(null);
            Destroy(old);
        }
        List<string> words = new List<string>();
        foreach (PuzzleWord w in LevelManager.instance.level.PuzzleWords)
        {
            if (w.isFound)
            {
                words.Add(w.word);
            }
        }
        words.AddRange(LevelManager.instance.foundExtraWords);
        foreach (string word in words)
        {
            GameObject entry = Instantiate(wordButtonPrefab);
            entry.name = word;
            entry.GetComponentInChildren<Text>().text = word;
            // Each foreach iteration has its own word variable, so every button opens the meaning
            // of its own word.
            entry.GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.instance.PlayButtonClick();
                ShowMeaning(word);
            });
            entry.transform.SetParent(wordListContent, false);
        }
    }

    private void ShowWordList()
    {
        // ActiveScreen follows the page: DictionaryPanelMain for the list, DictionaryPanelSub for
        // a meaning.
        GameManager.instance.ActiveScreen = GameManager.Screens.DictionaryPanelMain;
        meaningPage.SetActive(false);
        wordListPage.SetActive(true);
    }

    private void ShowMeaning(string word)
    {
        GameManager.instance.ActiveScreen = GameManager.Screens.DictionaryPanelSub;
        wordListPage.SetActive(false);
        meaningPage.SetActive(true);
        wordText.text = word;
        string meaning;
        // A word missing from the dictionary shows fixed text instead of throwing.
        meaningText.text = tdkdictionary.TryGetValue(word, out meaning) ? meaning : "ANLAMI BULUNAMADI";
    }
}
