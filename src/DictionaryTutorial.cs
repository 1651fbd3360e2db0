using UnityEngine;
using UnityEngine.UI;

public class DictionaryTutorial : MonoBehaviour
{
    public static DictionaryTutorial instance = null;
    public GameObject tutorialPanel;
    public GameObject pointer;
    private GameManager.Screens previousScreen;

    void Awake()
    {
        instance = this;
    }

    public void OpenDictionaryPanelInGame()
    {
        SoundManager.instance.PlaySoundFx("pop");
        previousScreen = GameManager.instance.ActiveScreen;
        GameManager.instance.ActiveScreen = GameManager.Screens.DictionaryTutorialPanel;
        Transform bg = tutorialPanel.transform.Find("BG");
        bg.localScale = Vector2.zero;
        Color temp = tutorialPanel.GetComponent<Image>().color;
        tutorialPanel.SetActive(true);
        LeanTween.value(0f, 0.5f, .4f).setOnUpdate((float val) =>
        {
            tutorialPanel.GetComponent<Image>().color = new Color(temp.r, temp.g, temp.b, val);
        });
        LeanTween.value(0f, 1f, .4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseOutBack();

        Vector3 target = DictionaryController.instance.dictionarybutton.transform.position;
        pointer.transform.position = target + new Vector3(0f, 60f, 0f);
        LeanTween.move(pointer, target, 0.5f).setEaseInQuad().setLoopPingPong();
    }

    public void CloseDictionaryTutorialPanel()
    {
        SoundManager.instance.PlayButtonClick();
        GameManager.instance.ActiveScreen = previousScreen;
        LeanTween.cancel(pointer);
        Transform bg = tutorialPanel.transform.Find("BG");
        Color temp = tutorialPanel.GetComponent<Image>().color;
        LeanTween.value(.5f, 0f, .4f).setOnUpdate((float val) =>
        {
            tutorialPanel.GetComponent<Image>().color = new Color(temp.r, temp.g, temp.b, val);
        });
        LeanTween.value(1f, 0f, .4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            tutorialPanel.SetActive(false);
        });
    }
}
