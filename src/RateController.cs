/*
 * Shows a rating popup. Rating opens the store page for this app's identifier. Both Rate and
 * NeverAsk store DontAskAgainRatePanel = 1 in PlayerPrefs, then close.
 */
using UnityEngine;

public class RateController : MonoBehaviour
{
    public GameObject RatePanel;

    private GameManager.Screens currentScreen;

    public void OpenRatePanel()
    {
        SoundManager.instance.PlaySoundFx("pop");
        // The replaced screen is kept for CloseRatePanel to restore.
        currentScreen = PopupPanel.Open(RatePanel, GameManager.Screens.RatePanel);
    }

    public void CloseRatePanel()
    {
        SoundManager.instance.PlayButtonClick();
        PopupPanel.Close(RatePanel, currentScreen);
    }

    public void Rate()
    {
        PlayerPrefs.SetInt("DontAskAgainRatePanel", 1);
        Application.OpenURL("market://details?id=" + Application.identifier);
        CloseRatePanel();
    }

    public void NeverAsk()
    {
        PlayerPrefs.SetInt("DontAskAgainRatePanel", 1);
        CloseRatePanel();
    }
}
