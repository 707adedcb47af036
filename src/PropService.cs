using System.Collections.Generic;

/// <summary>
/// The props that a player holds, each for a number of seconds of game time. The flags of the
/// magnet and more-coin props (PropMagnet, PropMoreCoin) follow them.
/// </summary>
public class PropService {
    private Dictionary<PropType, float> props = new Dictionary<PropType, float>();
    private List<PropType> endList = new List<PropType>();

    /// <summary>
    /// Gives the prop for time seconds (again from the start if it is held).
    /// </summary>
    public void AcquireProp(PropType type, float time) {
        props[type] = time;
        SetFlag(type, true);
    }

    public bool IsHave(PropType type) {
        return props.ContainsKey(type);
    }

    public void Update(float deltaTime) {
        if (props.Count == 0) {
            return;
        }
        endList.Clear();
        foreach (PropType type in new List<PropType>(props.Keys)) {
            props[type] -= deltaTime;
            if (props[type] <= 0) {
                endList.Add(type);
            }
        }
        for (int i = 0; i < endList.Count; i++) {
            EndProp(endList[i]);
        }
    }

    /// <summary>
    /// Drops every prop at once (a new run).
    /// </summary>
    public void Clear() {
        foreach (PropType type in new List<PropType>(props.Keys)) {
            props.Remove(type);
            SetFlag(type, false);
        }
    }

    void EndProp(PropType type) {
        props.Remove(type);
        SetFlag(type, false);
        if (type == PropType.Magnet) {
            GlobalEvent.DispatchEvent(EventEnum.MagnetEnd);
        } else if (type == PropType.MoreCoin) {
            GlobalEvent.DispatchEvent(EventEnum.MoreCoinEnd);
        }
    }

    void SetFlag(PropType type, bool isOn) {
        if (type == PropType.Magnet) {
            PropMagnet.s_isMagnet = isOn;
        } else if (type == PropType.MoreCoin) {
            PropMoreCoin.isMoreCoin = isOn;
        }
    }
}
