using System.Collections.Generic;

/// <summary>
/// The friend list last read from the social platform.
/// </summary>
public static class AddFriendsData {
    static List<CharacterDataItem> friends = new List<CharacterDataItem>();

    /// <summary>
    /// Setting it publishes the list: EventEnum.UpdateAddFriendCharacter with the list.
    /// </summary>
    public static List<CharacterDataItem> GetFriendsList {
        get { return friends; }
        set {
            friends = value;
            GlobalEvent.DispatchEvent(EventEnum.UpdateAddFriendCharacter, friends);
        }
    }
}
