/*
 * Sets up the IronSource offerwall and turns the credits it reports into coins for the player.
 * Start initializes the SDK, subscribes to the offerwall events, and asks for credits after 120
 * seconds; closing the offerwall asks again. The credited handler compares the SDK's running total
 * with the amount already granted, which is kept in PlayerPrefs, and shows a panel offering the
 * difference. Collect stores the new granted total and hands the coin animation to ShopController.
 * Opening the panel saves the active GameManager screen and closing it restores that screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class IronSourceController : MonoBehaviour
{

	public static IronSourceController instance = null;
	public bool canShowOfferwall;
	public GameManager.Screens currentScreen;
	public GameObject OfferWallPanel;


	public Text cointext;
	public Button collectButton;

	/// <summary>
	/// diff and realized hold the most recent credit event; Collect reads them, so it must follow
	/// that event.
	/// </summary>
	private int diff;
	private int realized;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	void OnApplicationPause(bool isPaused)
	{
		IronSource.Agent.onApplicationPause(isPaused);
	}

	// Use this for initialization
	IEnumerator Start()
	{

		Debug.Log("ironsource started");
		string appId = "YOUR_IRONSOURCE_APP_KEY";
		// Client-side callbacks let the SDK report credits to this client through
		// onOfferwallAdCreditedEvent.
		IronSourceConfig.Instance.setClientSideCallbacks(true);
		IronSource.Agent.init(appId,IronSourceAdUnits.OFFERWALL);

		// Add OW events
		IronSourceEvents.onOfferwallClosedEvent += OfferwallClosedEvent;  

		// Add OW events
		IronSourceEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;  

		// Add OW events
		IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;

		// Add OW events
		IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;


		// After this delay the credit query runs once; its result arrives asynchronously in
		// OfferwallAdCreditedEvent.
		yield return new WaitForSeconds(120f);

		CheckOfferWallCredits();
	}

	void OfferwallAvailableEvent(bool b)
	{
		Debug.Log("ironsource enabled "+b);
		canShowOfferwall = b;
	}

	void OfferwallOpenedEvent()
	{
		Debug.Log("OfferwallOpenedEvent ");
		// Game time is frozen while the offerwall is open and restored to normal speed when it
		// closes.
		Time.timeScale = 0f;
	}

	void OfferwallClosedEvent()
	{
		Debug.Log("OfferwallClosedEvent ");
		Time.timeScale = 1f;
		CheckOfferWallCredits();
	}


	public void Collect()
	{
		// The stored value becomes the SDK total at the last event. For example, a total of 150
		// with 100 already granted gives a diff of 50 and stores 150.
		PlayerPrefs.SetInt ("realized_offerwal_credits",  realized + diff);
		collectButton.enabled = false;

		CloseOfferWallPanel();

		StartCoroutine(ShopController.instance.AnimateCoin (diff));
	} 

	void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
	{
		realized = PlayerPrefs.GetInt ("realized_offerwal_credits", 0);
		// The value is converted to a string before parsing; a missing key or non-numeric value
		// throws, and no panel is shown.
		int totalCredits = int.Parse (dict ["totalCredits"] + string.Empty);
		diff = totalCredits - realized;

		Debug.Log("I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + "  totalCredits = " + dict["totalCredits"]+"  realized = "+realized);
		// Nothing is shown when the total does not exceed what was already granted.
		if (diff > 0)
		{
			collectButton.enabled = true; 
			cointext.text = diff.ToString ();
			OpenOfferWallPanel ();
		 } 
	}

	public void CheckOfferWallCredits()
	{
		Debug.Log("CheckOfferWallCredits ");
		IronSource.Agent.getOfferwallCredits ();
	}




	public void ShowOfferWall()
	{
		IronSource.Agent.showOfferwall();
	}

	public void OpenOfferWallPanel()
	{

		// Without this guard, a second open would save OfferWallScreen as the screen to return to.
		if (GameManager.instance.ActiveScreen == GameManager.Screens.OfferWallScreen)
			return;
		 

		if (GameManager.instance.ActiveScreen == GameManager.Screens.WatchPanel)
			ShopController.instance.CloseVideoPanel ();

		currentScreen = GameManager.instance.ActiveScreen;
		GameManager.instance.ActiveScreen = GameManager.Screens.OfferWallScreen;

		SoundManager.instance.PlaySoundFx("pop");

		Transform bg = OfferWallPanel.transform.Find ("BG");

		// The card starts at zero scale and grows with an ease-out-back overshoot while the
		// overlay fades in to 0.5 alpha, both over 0.4 seconds.
		bg.localScale = Vector2.zero;
		OfferWallPanel.gameObject.transform.localScale = Vector2.one;

		// The colour is captured once so the tweens change only the alpha.
		Color color = OfferWallPanel.GetComponent<Image> ().color;

		OfferWallPanel.gameObject.SetActive(true);

		LeanTween.value (0, 0.5f, 0.4f).setOnUpdate ((float val) =>
			{
				OfferWallPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
			});

		LeanTween.value (0, 1f, 0.4f).setOnUpdate ((float val) =>
			{
				bg.localScale = new Vector2(val, val);
			})
		.setEaseOutBack ()
		.setOnComplete (()=>
				{ 
				});
 
	}


	public void CloseOfferWallPanel()
	{
		// The previous screen is restored at once, before the closing animation runs.
		GameManager.instance.ActiveScreen = currentScreen;

		SoundManager.instance.PlayButtonClick();

		Transform bg = OfferWallPanel.transform.Find ("BG");

		Color color = OfferWallPanel.GetComponent<Image> ().color;


		LeanTween.value (0.5f, 0, 0.4f).setOnUpdate ((float val) =>
			{
				OfferWallPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
			});

		LeanTween.value (1f, 0, 0.4f).setOnUpdate ((float val) =>
			{
				bg.localScale = new Vector2(val, val);
			})
		.setEaseInBack ()
		.setOnComplete (()=>
				{ 
					// The panel is deactivated only after the scale tween finishes, so the closing
					// animation stays visible.
					OfferWallPanel.gameObject.SetActive(false);
				});
	} 

}
