// Stand-in for the ironSource SDK's offerwall (IronSource, IronSourceEvents): init reports the offerwall
// available on the next frame; showing it opens it, the player completes one offer worth OfferCredits, and
// it closes. The user's credits, earned and already reported, are kept in PlayerPrefs as ironSource's
// server would keep them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStub;

public static class IronSourceAdUnits
{
    public const string OFFERWALL = "offerwall";
}

public class IronSourceConfig
{
    public static readonly IronSourceConfig Instance = new IronSourceConfig();

    internal bool clientSideCallbacks;

    public void setClientSideCallbacks(bool status)
    {
        clientSideCallbacks = status;
    }
}

public static class IronSourceEvents
{
    public static Action onOfferwallOpenedEvent;
    public static Action onOfferwallClosedEvent;
    public static Action<bool> onOfferwallAvailableEvent;
    public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

    static IronSourceEvents()
    {
        Engine.Resetting += () =>
        {
            onOfferwallOpenedEvent = null;
            onOfferwallClosedEvent = null;
            onOfferwallAvailableEvent = null;
            onOfferwallAdCreditedEvent = null;
        };
    }
}

public class IronSource
{
    public const int OfferCredits = 50;
    const string TotalCreditsKey = "ironsource_total_credits";
    const string ReportedCreditsKey = "ironsource_reported_credits";

    public static readonly IronSource Agent = new IronSource();

    public void init(string appKey, params string[] adUnits)
    {
        if (Array.IndexOf(adUnits, IronSourceAdUnits.OFFERWALL) >= 0)
        {
            SdkCallbacks.Run(() => IronSourceEvents.onOfferwallAvailableEvent?.Invoke(true));
        }
    }

    /// <summary>
    /// Empty here; the SDK uses this to track when the app pauses and resumes.
    /// </summary>
    public void onApplicationPause(bool isPaused)
    {
    }

    public void showOfferwall()
    {
        IronSourceEvents.onOfferwallOpenedEvent?.Invoke();
        PlayerPrefs.SetInt(TotalCreditsKey, PlayerPrefs.GetInt(TotalCreditsKey, 0) + OfferCredits);
        IronSourceEvents.onOfferwallClosedEvent?.Invoke();
    }

    public void getOfferwallCredits()
    {
        if (!IronSourceConfig.Instance.clientSideCallbacks)
        {
            return;
        }
        int total = PlayerPrefs.GetInt(TotalCreditsKey, 0);
        int credits = total - PlayerPrefs.GetInt(ReportedCreditsKey, 0);
        PlayerPrefs.SetInt(ReportedCreditsKey, total);
        IronSourceEvents.onOfferwallAdCreditedEvent?.Invoke(new Dictionary<string, object>
        {
            { "credits", credits },
            { "totalCredits", total },
        });
    }
}
