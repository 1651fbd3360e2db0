/*
 * Runs the game's Facebook features: it starts the SDK, pauses game time while Facebook UI covers
 * the game, toggles login from a settings button and drives an invite panel that pays coins for
 * newly invited friends. OpenFacebookPanel resets the panel and reads the per-invite reward,
 * AppRequest opens the invite dialog and shows a waiting state, and CallBackAppResult counts
 * friend IDs missing from the saved list and offers the reward. Collect then saves those IDs,
 * animates the coins and closes the panel. The panel remembers the screen that was active when it
 * opened and restores it on close.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Analytics;
using System;

public class FacebookController : MonoBehaviour
{
    public Transform FinishPanel;
    public GameObject FacebookInvitePanel;
    bool ShareImage;
    /// <summary>
    /// Reward per invited friend, copied from RemoteConfigController each time the panel opens.
    /// </summary>
    int coinPerInvite;
    /// <summary>
    /// Total reward from the last invite result, paid out by Collect.
    /// </summary>
    int coincount;
    List<string> diff;
    /// <summary>
    /// Previously rewarded friend IDs plus the new ones from the last result, kept in memory until
    /// Collect writes them back to PlayerPrefs.
    /// </summary>
    List<string> saved;
    /// <summary>
    /// Set in Awake so other scripts can reach this component without holding a reference.
    /// </summary>
    public static FacebookController instance = null;
    public Text InformText, CoinPerInviteText, PleaseWaitText, InformTextAfterInvite;
    public Button FacebookInviteButton, CollectButton, FacebookShareButton;
    public Image FacebookIconOnShareButton;
    public Text FacebookTextOnShareButton, FacebookInfoTextOnShareButton;

    public GameObject FacebookLoginButtonOnSettingsScreen, FreeCoinImageInWelcomeScreen;
    private static readonly List<string> publishPermissions = new List<string>() {"publish_actions"};
    /// <summary>
    /// Passed as the read-permission list to every login call in this class.
    /// </summary>
    private static readonly List<string> perms = null;

    /// <summary>
    /// Static, so it is shared by every instance; Start clears it and OpenFacebookPanel sets it.
    /// </summary>
    public static bool firstClickInvite=false;
    /// <summary>
    /// Screen that was active before the invite panel opened; CloseFacebookPanel puts it back.
    /// </summary>
    public GameManager.Screens currentScreen;

    void Awake()
    {
        instance = this;
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }
    void Start()
    {
        firstClickInvite = false;
    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Setting timeScale to 0 stops time-scaled updates and tweens while Facebook UI hides the
    /// game, and 1 resumes them.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    private void LoginToFaceBook()
    {
        FB.LogInWithReadPermissions(perms, AuthCallback);


    }

    private void LogOutToFacebook()
    {
        FB.LogOut();
    }
    /// <summary>
    /// Logs the user ID and granted permissions on success; in every case it refreshes the settings
    /// label, because the dialog may have changed the login state.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            // AccessToken class will have session details
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }

        SetLoginButtonOnSettingsScreen();
    }
    /// <summary>
    /// Reads the label from a child named "Text" and shows the logout caption when logged in,
    /// otherwise the login caption.
    /// </summary>
    internal void SetLoginButtonOnSettingsScreen()
    {
        Text label = FacebookLoginButtonOnSettingsScreen.transform.Find("Text").gameObject.GetComponent<Text>();
        if (FB.IsLoggedIn)
        {
            label.text = "Çıkış Yap";
        }
        else
        {
            label.text = "Facebook ile Giriş Yap";
        }
    }
    /// <summary>
    /// Logging out updates the label at once, while logging in leaves it to AuthCallback once the
    /// dialog returns.
    /// </summary>
    public void LoginButtonOnSettingsScreen()
    {
        Text label = FacebookLoginButtonOnSettingsScreen.transform.Find("Text").gameObject.GetComponent<Text>();
        if (FB.IsLoggedIn)
        {
            LogOutToFacebook();
            label.text = "Facebook ile Giriş Yap";
        }
        else
        {
            LoginToFaceBook();
        }
    }
    public void SetFacebookShareIconAndText()
    {
        FacebookShareButton.enabled = true;
        FacebookIconOnShareButton.gameObject.SetActive(true);
        FacebookTextOnShareButton.gameObject.SetActive(true);
        FacebookInfoTextOnShareButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// The app_non_users filter asks the dialog to list only friends who do not use the app yet;
    /// SetPanelWait hides the invite button until CallBackAppResult restores the panel.
    /// </summary>
    public void AppRequest()
    {
        SoundManager.instance.PlayButtonClick();
        if (FB.IsLoggedIn)
        {
            string message = "Eğlenceli ve Eğitici Kelime Oyunu";

            var filters = new List<object>() { "app_non_users" };
            FB.AppRequest(message,null, filters, null, null, null, null, CallBackAppResult);
            SetPanelWait();
        }
        else
        {
            // When not logged in, the login dialog opens first and the invite dialog is sent from
            // its callback.
            FB.LogInWithReadPermissions(perms, (ILoginResult result) =>
            {
                string message = "Eğlenceli ve Eğitici Kelime Oyunu";

                var filters = new List<object>() { "app_non_users" };
                FB.AppRequest(message, null, filters, null, null, null, null, CallBackAppResult);
                SetPanelWait();
            });
        }


    }
    /// <summary>
    /// Swaps the invite prompt for the waiting text and hides the invite button so no second dialog
    /// can be opened while one is pending.
    /// </summary>
    public void SetPanelWait()
    {
        InformText.gameObject.SetActive(false);
        CoinPerInviteText.gameObject.SetActive(false);
        PleaseWaitText.gameObject.SetActive(true);
        FacebookInviteButton.gameObject.SetActive(false);
    }
    private void CallBackAppResult(IAppRequestResult result)
    {
        Debug.Log("app request result : " + result.RawResult);

        // A cancelled or failed dialog restores the panel's initial layout so the player can try
        // again.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            CollectButton.gameObject.SetActive(false);
            PleaseWaitText.gameObject.SetActive(false);
            InformTextAfterInvite.gameObject.SetActive(false);
            PleaseWaitText.gameObject.SetActive(false);
            CoinPerInviteText.gameObject.SetActive(true);
            InformText.gameObject.SetActive(true);
            FacebookInviteButton.gameObject.SetActive(true);
            return;
        }
        if (string.IsNullOrEmpty(result.Error))
        {
            // Example: "to" holding "a,b,c" with saved IDs "b" gives diff {a,c}, so invitecount is
            // 2 and with coinPerInvite 10 the reward is 20.
            var responseObject = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            string invitedIds;
            int invitecount = 0;
            foreach (string name in responseObject.Keys)
            {
                System.Console.WriteLine(name + " : " + responseObject[name]);
            }

            if (Utilities.TryGetValue(
                responseObject,
                "to",
                out invitedIds))
            {
                List<string> friendsIDs = new List<string>(invitedIds.Split(','));

                // An empty preference splits into one empty entry, which never matches a friend
                // ID.
                saved = new List<string>(PlayerPrefs.GetString("RequestedUserIDs", string.Empty).Split(','));

                // Except also drops duplicates, so an ID listed twice in one result counts once.
                diff = friendsIDs.Except(saved).ToList();
                invitecount = diff.Count;
                Debug.Log(diff.Count + " kadar altın kazandin heyooo");
                Debug.Log("friend ids " + invitedIds);
                Debug.Log("saved ids " + string.Join(",", saved.ToArray()));
                Debug.Log("diff ids " + string.Join(",", diff.ToArray()));
                // The saved list grows only in memory here; without Collect, these friends can be
                // rewarded again on a later invite.
                saved.AddRange(diff);
                Debug.Log("saved ids " + string.Join(",", saved.ToArray()));
            }
            PleaseWaitText.gameObject.SetActive(false);
            if (invitecount > 0)
            {
                // coinPerInvite is read in OpenFacebookPanel, so the panel must have been opened
                // before a result arrives or the reward is zero.
                coincount = coinPerInvite * invitecount;
                InformTextAfterInvite.gameObject.SetActive(true);
                InformTextAfterInvite.text = invitecount + " yeni davetiye göderdin ve " + coincount + " altın kazandın";
                CollectButton.enabled = true;
                CollectButton.gameObject.SetActive(true);
                Analytics.CustomEvent("FacebookInvite", new Dictionary<string, object>
                {
                    { "invite_count", diff.Count }
                });
            }
            else
            {
                InformTextAfterInvite.gameObject.SetActive(true);
                InformTextAfterInvite.text = "Yeni davetiye bulunamadı!";
                FacebookInviteButton.gameObject.SetActive(true);
            }
        }

    }


    /// <summary>
    /// Disabling the button first means a repeated tap while the panel animates out starts no
    /// second payout.
    /// </summary>
    public void Collect()
    {
        CollectButton.enabled = false;
        SoundManager.instance.PlayButtonClick();
        // The button is shown only when invitecount is above zero, so saved holds the list built
        // by the latest such result.
        PlayerPrefs.SetString("RequestedUserIDs", String.Join(",", saved.ToArray()));
        StartCoroutine(ShopController.instance.AnimateCoin(coincount));
        CloseFacebookPanel();
    }


    /// <summary>
    /// Closes the video panel if it is open, resets the invite panel to its first state and then
    /// fades the overlay and pops the dialog in.
    /// </summary>
    public void OpenFacebookPanel()
    {
        if (GameManager.instance.ActiveScreen == GameManager.Screens.WatchPanel)
        {
            ShopController.instance.CloseVideoPanel();
        }

        firstClickInvite = true;
        FreeCoinImageInWelcomeScreen.SetActive(false);
        CollectButton.gameObject.SetActive(false);
        PleaseWaitText.gameObject.SetActive(false);
        InformTextAfterInvite.gameObject.SetActive(false);
        coinPerInvite = RemoteConfigController.coin_per_invite;
        CoinPerInviteText.text = coinPerInvite + " <color=#E84E2E>altın</color> kazan!";
        CoinPerInviteText.gameObject.SetActive(true);
        InformText.gameObject.SetActive(true);
        FacebookInviteButton.gameObject.SetActive(true);
        // Stored before ActiveScreen changes, so closing returns to the screen the player came
        // from.
        currentScreen = GameManager.instance.ActiveScreen;
        GameManager.instance.ActiveScreen = GameManager.Screens.FacebookInvitePanel;


        Transform bg = FacebookInvitePanel.transform.Find("BG");
        // The dialog starts at zero scale so the tween below grows it from nothing to full size.
        bg.localScale = Vector2.zero;
        FacebookInvitePanel.gameObject.transform.localScale = Vector2.one;

        // The colour is read once and only its alpha is tweened, from 0 to 0.5 over 0.4 seconds.
        Color color = FacebookInvitePanel.GetComponent<Image>().color;

        FacebookInvitePanel.gameObject.SetActive(true);
        LeanTween.value(0f, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            FacebookInvitePanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(0f, 1f, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() => { });
    }

    /// <summary>
    /// Restores the previous screen right away, then runs the opening tweens in reverse and
    /// deactivates the panel only when the shrink finishes.
    /// </summary>
    public void CloseFacebookPanel()
    {
        GameManager.instance.ActiveScreen = currentScreen;
        SoundManager.instance.PlayButtonClick();

        Transform bg = FacebookInvitePanel.transform.Find("BG");
        Color color = FacebookInvitePanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            FacebookInvitePanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            FacebookInvitePanel.gameObject.SetActive(false);
        });
    }
}
