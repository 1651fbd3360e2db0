/*
 * Counts wrong words down toward two thresholds set by the reset methods. One threshold highlights
 * the hint button. The other may offer the rewarded-video watch button, but only when the player
 * cannot afford a random hint and a rewarded ad is loaded in either ad network.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class WatchButtonController : MonoBehaviour
{
    public static WatchButtonController instance = null;
    public float WatchDurationToDisappear = 15f;
    public bool showWathcButtonInGame;

    private const int WrongWordsToHighlightHint = 3;
    private const int WrongWordsToShowWatchButton = 5;
    private int wrongWordsForHint;
    private int wrongWordsForWatch;

    void Awake()
    {
        instance = this;
    }

    public void DecreaseNumberOfWrongWord()
    {
        // A trace shorter than two letters does not count as a wrong word.
        if (TraceManager.instance.CollectedString.Length < 2)
        {
            return;
        }

        // Each count hits zero only once per reset and then goes negative, so the highlight fires
        // once. The watch check then runs on every later wrong word until the button is shown.
        if (--wrongWordsForHint == 0)
        {
            LevelManager.instance.HighlightHintButton();
        }

        if (showWathcButtonInGame || --wrongWordsForWatch > 0)
        {
            return;
        }
        if (GameDataController.instance.credit < RemoteConfigController.RandomHintCost &&
            (AdsController.instance.rewardBasedVideo.IsLoaded() || Advertisement.IsReady("rewardedVideo")))
        {
            showWathcButtonInGame = true;
            LevelManager.instance.ShowWatchButtonInGame();
        }
    }

    public void ResetTresholdValuesForHighlightHintButton()
    {
        wrongWordsForHint = WrongWordsToHighlightHint;
    }

    public void ResetTresholdValuesForWatchButton()
    {
        wrongWordsForWatch = WrongWordsToShowWatchButton;
    }

    public void ResetTresholdValuesForWatchButtonForNewLevel()
    {
        ResetTresholdValuesForWatchButton();
    }
}
