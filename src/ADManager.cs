/*
 * Plays rewarded Vungle video ads behind a cooldown and grants diamonds when a view completes.
 * PlayAD runs Init on first use. Init reads the cooldown length from the game value config row
 * keyed "ADPlayCoodingTime" and subscribes the static handlers to Vungle's events. PlayAD refuses
 * while isCooding is set or no advert is available. Otherwise CreateTimer starts a one-shot timer
 * that keeps isCooding set until it fires, and the ad is then played with localized dialog texts.
 * onAdFinishedEvent asks the server through ADWatchNet for the reward and adds the returned
 * diamond count to UserData.
 */
using UnityEngine;
using System.Collections.Generic;
using SOLNEVEL;

public class ADManager
{

    /// <summary>
    /// Kept in a static field so the timer's own callback can reach it and destroy it.
    /// </summary>
    public static TimerRunStript timer;
    public static bool isCooding = false;
    private static GameValueConfig conf;
    /// <summary>
    /// Only Init sets this and nothing resets it, so PlayAD runs Init at most once.
    /// </summary>
    private static bool isInit = false;

    public static void Init()
    {
        List<GameValueConfig> confs = ConfigDataManager.GetConfig<GameValueConfig>();
        conf = GALMETOR.Utils.GetItemFromFieldValue<GameValueConfig>(confs, "key", "ADPlayCoodingTime");
        Vungle.init("VUNGLE_APP_ID", "VUNGLE_APP_ID", "VUNGLE_APP_ID");
        Vungle.onAdFinishedEvent += onAdFinishedEvent;
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.adPlayableEvent += adPlayableEvent;
        Vungle.onLogEvent += onLogEvent;
        isInit = true;
        Vungle.clearSleep();
        Vungle.clearCache();
        Debug.Log("init " );
    }

    public static bool PlayAD()
    {
        if (!isInit)
            Init();
        if (isCooding)
        {
            Debug.Log("isCooding ad ..");
            // False means no ad was requested; the true at the end only means the play request was
            // sent.
            return false;
        }
        Debug.Log("Vungle.isAdvertAvailable() : " + Vungle.isAdvertAvailable());
        if (!Vungle.isAdvertAvailable())
        {
            Debug.Log("Can not Play ad, not ready");
            return false;
        }
        // The cooldown starts before the ad is requested, so it runs from the request and not from
        // the ad's end.
        CreateTimer();

        Dictionary<string, object> options = new Dictionary<string, object>();
        // enable the incentivized flag (setting this to true allows for an incentivized ad to be played)
        options.Add("incentivized", true);

        //ad text
        options.Add("alertText", UILangLocalManager.GetText("adTipContent",5));
        options.Add("closeText", UILangLocalManager.GetText("close"));
        options.Add("continueText", UILangLocalManager.GetText("play"));

        Vungle.playAdWithOptions(options);
        return true;

    }

    public static bool IsAdvertAvailable() 
    {
        return Vungle.isAdvertAvailable();
    }

    public static void CreateTimer()
    {
        // After conf.value, with time scale ignored as set below, the callback clears isCooding
        // and destroys the timer.
        timer = TimerCallBackUtility.SetCallOnceTimer(conf.value, () =>
        {
            isCooding = false;
            timer.DestroyTimer();
        });
        timer.ignoreTimeScale = true;
        // isCooding is set only when SetCallOnceTimer returned a timer that has not already
        // finished.
        if (timer && !timer.isFinish)
        {
            isCooding = true;
        }
    }

    // args is an immutable collection containing the watched, cachedImpressions and assetUrl properties.
    public static void onAdFinishedEvent(AdFinishedEventArgs args)
    {

        // Only a completed view pays out; in test model a fixed 5 diamonds are added locally on
        // top of the server's reward.
        if (args.IsCompletedView)
        {
            if (UserData.TestModel)
            {
                UserData.DiamondNumber += 5;
                GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
                GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "awardDiamond", 5);
            }

            ADWatchNet net = GALMETOR.NetworkManager.Instance.GetMessageController<ADWatchNet>();
            net.AdFinished((result, DiamondNum) =>
            {
                // The server decides the reward, and DiamondNum is added only when result is true.
                if (result)
                {
                    UserData.DiamondNumber += DiamondNum;
                    GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
                    GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "awardDiamond", DiamondNum);
                }
            });
        }

        Debug.Log("onAdFinishedEvent : ");
        Debug.Log(args.IsCompletedView);
    }

    public static void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent : ");
    }

    public static void adPlayableEvent(bool enable)
    {
        Debug.Log("adPlayableEvent : " + enable);
    }

    public static void onLogEvent(string log)
    {
        Debug.Log("onLogEvent : ");
    }


}
