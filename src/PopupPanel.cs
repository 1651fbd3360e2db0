/*
 * Opens and closes modal panels with one animation while tracking GameManager.ActiveScreen. Open
 * sets the new screen and returns the one it replaced, which the caller keeps and passes back to
 * Close. The panel needs an Image, whose alpha fades between 0 and 0.5, and a child named BG,
 * which scales between 0 and 1 over 0.4 s.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PopupPanel
{
    public static GameManager.Screens Open(GameObject panel, GameManager.Screens screen)
    {
        GameManager.Screens before = GameManager.instance.ActiveScreen;
        GameManager.instance.ActiveScreen = screen;
        Transform bg = panel.transform.Find("BG");
        // BG is collapsed before the panel activates, so it never shows at full size before the
        // tween starts.
        bg.localScale = Vector2.zero;
        panel.transform.localScale = Vector2.one;
        // The colour is captured so only alpha changes and the RGB values stay as set.
        Color color = panel.GetComponent<Image>().color;
        panel.SetActive(true);
        LeanTween.value(0f, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            panel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });
        LeanTween.value(0f, 1f, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseOutBack();
        return before;
    }

    public static void Close(GameObject panel, GameManager.Screens screenBefore)
    {
        // The screen is restored at once, before the closing animation ends.
        GameManager.instance.ActiveScreen = screenBefore;
        Transform bg = panel.transform.Find("BG");
        Color color = panel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            panel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });
        LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            panel.SetActive(false);
        });
    }
}
