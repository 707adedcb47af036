// Stand-in for the Vungle ads SDK (Vungle, AdFinishedEventArgs): after init an ad is cached on a
// later frame; playing it shows a blank ad that starts on a later frame and is watched to the end
// about a second of real time later, after which the next ad is cached. Each step is reported
// through onLogEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace SOLNEVEL
{
    public class AdFinishedEventArgs : EventArgs
    {
        /// <summary>True when the ad was watched to the end.</summary>
        public bool IsCompletedView { get; set; }
    }

    public static class Vungle
    {
        /// <summary>Length of the blank ad, in real seconds.</summary>
        const float AdLength = 1f;

        public static event Action<bool> adPlayableEvent;
        public static event Action onAdStartedEvent;
        public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
        public static event Action<string> onLogEvent;

        static bool initialized;
        static bool cached;
        static bool caching;
        static bool playing;

        // The SDK's log lines reach the game on a later frame, as its other events do.
        static void Log(string line)
        {
            Engine.RunLater(() => Emit(line));
        }

        // A log line from inside an answer, which already comes on a later frame.
        static void Emit(string line)
        {
            if (onLogEvent != null) onLogEvent("[Vungle] " + line);
        }

        public static void init(string androidAppId, string iosAppId, string windowsAppId)
        {
            if (initialized) return;
            initialized = true;
            Log("init " + androidAppId);
            Cache();
        }

        // The blank ad needs no download: it is ready at once; the SDK says so on a later frame.
        static void Cache()
        {
            cached = true;
            if (caching) return;
            caching = true;
            Engine.RunLater(() =>
            {
                caching = false;
                Emit("ad cached");
                if (adPlayableEvent != null) adPlayableEvent(true);
            });
        }

        /// <summary>Whether an ad is cached and none is playing.</summary>
        public static bool isAdvertAvailable()
        {
            return initialized && cached && !playing;
        }

        public static void clearSleep()
        {
            Log("clearSleep");
        }

        /// <summary>Drops the cached ad; a new one is fetched.</summary>
        public static void clearCache()
        {
            Log("clearCache");
            if (!initialized || playing) return;
            cached = false;
            Cache();
        }

        public static void playAdWithOptions(Dictionary<string, object> options)
        {
            string shown = options == null ? "" : string.Join(" ", options.Select(p => p.Key + "=" + p.Value));
            if (!isAdvertAvailable())
            {
                Log("playAd refused: no ad available " + shown);
                return;
            }
            playing = true;
            cached = false;
            Log("playAd " + shown);
            Engine.RunLater(() =>
            {
                Emit("ad started");
                if (adPlayableEvent != null) adPlayableEvent(false);
                if (onAdStartedEvent != null) onAdStartedEvent();
                Engine.RunLater(() =>
                {
                    playing = false;
                    Emit("ad finished, completed view");
                    if (onAdFinishedEvent != null)
                        onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
                    Cache();
                }, AdLength);
            });
        }
    }
}
