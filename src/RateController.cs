using UnityEngine;

public class RateController : MonoBehaviour
{
    public GameObject RatePanel;

    private GameManager.Screens currentScreen;

    public void OpenRatePanel()
    {
        SoundManager.instance.PlaySoundFx("pop");
        currentScreen = GameManager.instance.ActiveScreen;
        GameManager.instance.ActiveScreen = GameManager.Screens.RatePanel;
        PopupPanel.Open(RatePanel);
    }

    public void CloseRatePanel()
    {
        SoundManager.instance.PlayButtonClick();
        GameManager.instance.ActiveScreen = currentScreen;
        PopupPanel.Close(RatePanel);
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
