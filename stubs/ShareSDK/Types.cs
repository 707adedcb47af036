// Stand-in for ShareSDK's small types (cn.sharesdk.unity3d): the platforms, the answer states and
// the content of a share.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Unknown = 0, WeChat = 1, QQ = 2 }

    public enum ResponseState { Success = 1, Fail = 2, Cancel = 3 }

    /// <summary>What a share sends: kept as the key/value pairs that the platform takes.</summary>
    public class ShareContent
    {
        readonly Hashtable content = new Hashtable();

        public void SetText(string text) { content["text"] = text; }
        public void SetTitle(string title) { content["title"] = title; }
        public void SetTitleUrl(string titleUrl) { content["titleUrl"] = titleUrl; }
        public void SetImagePath(string imagePath) { content["imagePath"] = imagePath; }
        public void SetImageUrl(string imageUrl) { content["imageUrl"] = imageUrl; }
        public void SetShareType(int shareType) { content["shareType"] = shareType; }

        internal Hashtable GetShareParamsHashtable() { return new Hashtable(content); }
    }
}
