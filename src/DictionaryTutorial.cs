/*
 * Pops up a tutorial panel with a pointer bouncing onto the dictionary button, and restores the
 * previous screen when closed.
 */
using UnityEngine;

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
        previousScreen = PopupPanel.Open(tutorialPanel, GameManager.Screens.DictionaryTutorialPanel);
        Vector3 target = DictionaryController.instance.dictionarybutton.transform.position;
        // The pointer starts 60 units above the button and moves onto it in 0.5 s, ping-ponging
        // until CloseDictionaryTutorialPanel cancels the tween.
        pointer.transform.position = target + new Vector3(0f, 60f, 0f);
        LeanTween.move(pointer, target, 0.5f).setEaseInQuad().setLoopPingPong();
    }

    public void CloseDictionaryTutorialPanel()
    {
        SoundManager.instance.PlayButtonClick();
        LeanTween.cancel(pointer);
        PopupPanel.Close(tutorialPanel, previousScreen);
    }
}
