using System.Collections.Generic;

/// <summary>
/// The friend list last read from the social platform.
/// </summary>
public static class AddFriendsData {
    public static List<CharacterDataItem> GetFriendsList = new List<CharacterDataItem>();
}
