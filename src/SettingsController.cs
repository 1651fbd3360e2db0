/*
 * Runs a settings panel. Opening it saves the active screen, marks the settings screen active,
 * loads slider values and handle sprites from the SoundManager volumes, and tweens the backdrop
 * alpha and the inner "BG" scale in. Closing it, or leaving for the shop, puts the saved screen
 * back, so OpenSettingsPanel must run before either. The slider handlers write volumes straight
 * into SoundManager. The notification flag is stored in PlayerPrefs as 0 or 1 and is reapplied
 * after each toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SettingsController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static SettingsController instance = null;
    public GameObject SettingsPanel;
    public Slider musicSlider;
    public Slider soundSlider;
    public Sprite SoundOff, SoundOn, MusicOff, MusicOn, NotificationOff, NotificationOn;
    public Image musicHandleImage, soundHandleImage, NotificatonImage;

    public int AllowNotification;
    /// <summary>
    /// Screen that was active before the panel opened. Close and shop both restore it.
    /// </summary>
    public GameManager.Screens currentScreen;
    void Awake() {
        instance = this;

    }

    // Use this for initialization
    void Start() {
        InitNotificaton();
    }

    public void InitNotificaton() {
        // A missing key is written as 1, so notifications start enabled on first run.
        if (!PlayerPrefs.HasKey("AllowNotification")) {
            PlayerPrefs.SetInt("AllowNotification", 1);
        }
        AllowNotification = PlayerPrefs.GetInt("AllowNotification", 1);
        if (AllowNotification == 1) {
            NotificatonImage.sprite = NotificationOn;
        }
        else {
            // While the flag is off, every call cancels all notifications, including the call from
            // Start.
            GameDataController.instance.CancelAllNotifications();
            NotificatonImage.sprite = NotificationOff;
        }
    }

    public void ToggleNotificaton() {
        SoundManager.instance.PlayButtonClick();
        // A stored 0 becomes 1 and any other value becomes 0. For example, 1 becomes 0 and then 0
        // becomes 1 on the next toggle.
        PlayerPrefs.SetInt("AllowNotification", PlayerPrefs.GetInt("AllowNotification", 1) == 0 ? 1 : 0);
        PlayerPrefs.Save();
        InitNotificaton();
    }

    void InitSliderSprites() {
        if (SoundManager.instance.musicVolumeValue == 0) {
            musicHandleImage.sprite = MusicOff;
        }
        else {
            musicHandleImage.sprite = MusicOn;
        }
        if (SoundManager.instance.soundVolumeValue == 0) {
            soundHandleImage.sprite = SoundOff;
        }
        else {
            soundHandleImage.sprite = SoundOn;
        }

        musicSlider.value = SoundManager.instance.musicVolumeValue;
        soundSlider.value = SoundManager.instance.soundVolumeValue;
    }
    public void OpenSettingsPanel() {
        currentScreen = GameManager.instance.ActiveScreen;
        SoundManager.instance.PlayButtonClick();
        GameManager.instance.ActiveScreen = GameManager.Screens.SettingsPanel;
        InitSliderSprites();
        FacebookController.instance.SetLoginButtonOnSettingsScreen();
        Transform bg = SettingsPanel.transform.Find("BG");
        // BG starts at zero scale. The panel itself is reset to one because ShopButtonOnSettings
        // leaves it scaled to zero.
        bg.localScale = Vector2.zero;
        SettingsPanel.gameObject.transform.localScale = Vector2.one;
        // The colour is read once so the alpha tween keeps its original RGB.
        Color color = SettingsPanel.GetComponent<Image>().color;
        SettingsPanel.gameObject.SetActive(true);
        // The backdrop fades from alpha 0 to 0.5 over 0.4 seconds while BG grows from 0 to 1 with
        // an overshoot.
        LeanTween.value(0, 0.5f, .4f).setOnUpdate((float val) => {
            SettingsPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        }
        );
        LeanTween.value(0f, 1f, .4f).setOnUpdate((float val) => {
            bg.localScale = new Vector2(val, val);
        }).setEaseOutBack().
            setOnComplete(() => {

            });

    }

    public void CloseSettingsPanel() {
        SoundManager.instance.PlayButtonClick();
        GameManager.instance.ActiveScreen = currentScreen;
        Transform bg = SettingsPanel.transform.Find("BG");
        Color color = SettingsPanel.GetComponent<Image>().color;
        // Both tweens run in reverse: alpha goes from 0.5 to 0 and BG scale from 1 to 0.
        LeanTween.value(.5f, 0f, .4f).setOnUpdate((float val) => {

            SettingsPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        }
        );
        LeanTween.value(1f, 0f, .4f).setOnUpdate((float val) => {
            bg.localScale = new Vector2(val, val);
        }).setEaseInBack().
        setOnComplete(() => {

            // The panel is deactivated only after the shrink finishes. Both volumes are then
            // reapplied from SoundManager.
            SettingsPanel.gameObject.SetActive(false);
            SoundManager.instance.setBgMusicVolume();
            SoundManager.instance.setSoundEffectsVolume();

        });
    }
    public void ShopButtonOnSettings() {
        // Shrinks the whole panel rather than BG, and puts back the screen from before Settings, so
        // the shop returns there when it closes.
        GameManager.instance.ActiveScreen = currentScreen;
        LeanTween.value(1f, 0f, .3f).setOnUpdate((float val) => {
            SettingsPanel.gameObject.transform.localScale = new Vector2(val, val);
        }).setEaseInBack().
        setOnComplete(() => {
            SettingsPanel.gameObject.SetActive(false);
            // The shop controller is looked up in the scene each time the shrink completes.
            FindObjectOfType<ShopController>().OpenShopPanel();
        });
    }

    public void OnMusicSliderChange() {
        SoundManager.instance.musicVolumeValue = musicSlider.value;
        SoundManager.instance.setBgMusicVolume();
        // Only a value of exactly 0 shows the off sprite, so a value of 0.01 still shows it as on.
        if (SoundManager.instance.musicVolumeValue != 0) {
            musicHandleImage.sprite = MusicOn;
        }
        else {
            musicHandleImage.sprite = MusicOff;
        }
    }
    public void OnSoundSliderChange() {
        SoundManager.instance.soundVolumeValue = soundSlider.value;
        SoundManager.instance.setSoundEffectsVolume();
        if (SoundManager.instance.soundVolumeValue != 0) {
            soundHandleImage.sprite = SoundOn;
        }
        else {
            soundHandleImage.sprite = SoundOff;
        }

    }

}
