// Stand-in for ShareSDK's component (cn.sharesdk.unity3d.ShareSDK): every request gets a request
// id and is answered on a later frame through its handler. Signing in to a platform authorises the
// local player whose id and name are this stand-in's settings STANDIN_SHARE_ID and
// STANDIN_SHARE_NAME; sharing succeeds; the friend list is a small list made from that player.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        const int FriendCount = 3;

        int lastReqID;
        readonly Dictionary<PlatformType, Hashtable> authorized = new Dictionary<PlatformType, Hashtable>();

        static string PlayerId { get { return Environment.GetEnvironmentVariable("STANDIN_SHARE_ID") ?? "20001"; } }
        static string PlayerName { get { return Environment.GetEnvironmentVariable("STANDIN_SHARE_NAME") ?? "SharePlayer"; } }

        // Answers on a later frame; the handler is read then, so handlers added after the request still hear it.
        int Answer(string request, PlatformType type, Func<EventHandler> handler, Func<(ResponseState state, Hashtable data)> result)
        {
            int reqID = ++lastReqID;
            Debug.Log("[ShareSDK] " + request + " #" + reqID + " " + type);
            Engine.RunLater(() =>
            {
                if (this == null) return;
                var answer = result();
                Debug.Log("[ShareSDK] " + request + " #" + reqID + " " + answer.state);
                EventHandler h = handler();
                if (h != null) h(reqID, answer.state, type, answer.data);
            });
            return reqID;
        }

        static Hashtable Failure(string msg)
        {
            var result = new Hashtable();
            result["stack"] = "";
            result["msg"] = msg;
            return result;
        }

        public int Authorize(PlatformType type)
        {
            return Answer("Authorize", type, () => authHandler, () =>
                {
                    if (type == PlatformType.Unknown) return (ResponseState.Fail, Failure("platform " + type + " is not supported"));
                    var info = new Hashtable();
                    info["userID"] = PlayerId;
                    info["userName"] = PlayerName;
                    info["userIcon"] = "";
                    info["token"] = type + "-token-" + PlayerId;
                    authorized[type] = info;
                    return (ResponseState.Success, new Hashtable(info));
                });
        }

        public void CancelAuthorize(PlatformType type)
        {
            Debug.Log("[ShareSDK] CancelAuthorize " + type);
            authorized.Remove(type);
        }

        /// <summary>The signed-in player's info on that platform; empty when not signed in.</summary>
        public Hashtable GetAuthInfo(PlatformType type)
        {
            return authorized.TryGetValue(type, out var info) ? new Hashtable(info) : new Hashtable();
        }

        /// <summary>Shares the content on the platform; the answer holds what was shared.</summary>
        public int ShowShareContentEditor(PlatformType type, ShareContent content)
        {
            Hashtable shared = content != null ? content.GetShareParamsHashtable() : null;
            return Answer("ShowShareContentEditor", type, () => shareHandler, () =>
                {
                    if (shared == null) return (ResponseState.Fail, Failure("no content"));
                    if (type == PlatformType.Unknown) return (ResponseState.Fail, Failure("no platform chosen"));
                    shared["platform"] = type.ToString();
                    return (ResponseState.Success, shared);
                });
        }

        /// <summary>A page (0 first) of at most count friends of the signed-in player: {"users":[{id,name,profile_image_url}...]}.</summary>
        public int GetFriendList(PlatformType type, int count, int page)
        {
            return Answer("GetFriendList", type, () => getFriendsHandler, () =>
                {
                    if (!authorized.TryGetValue(type, out var info)) return (ResponseState.Fail, Failure("not authorized on " + type));
                    var users = new List<object>();
                    int first = Math.Max(0, page) * Math.Max(0, count);
                    for (int i = first; i < FriendCount && i < first + count; i++)
                    {
                        var friend = new Hashtable();
                        friend["id"] = info["userID"] + "_friend" + (i + 1);
                        friend["name"] = info["userName"] + " Friend " + (i + 1);
                        friend["profile_image_url"] = "";
                        users.Add(friend);
                    }
                    var result = new Hashtable();
                    result["users"] = users;
                    result["current_page"] = page;
                    result["total"] = FriendCount;
                    return (ResponseState.Success, result);
                });
        }
    }
}
