// Stand-in for the Zenlevel EventStream analytics client (Net.Zenlevel.EventStream): each
// tracked event is written as one log line.
using SingleSDKForUnity;
using UnityEngine;

namespace Net.Zenlevel
{
    public class EventStream
    {
        public static readonly EventStream Instance = new EventStream();

        int sequence;

        public void Track(EventStreamEvt evt)
        {
            sequence++;
            Debug.Log("[EventStream] Track #" + sequence + " " + evt.Name + " " + evt.Describe());
        }
    }
}
