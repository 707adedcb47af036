using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GALMETOR {
    /// <summary>
    /// Small helpers of the game.
    /// </summary>
    public static class Utils {
        /// <summary>
        /// The first item of list whose field fieldName reads as value.
        /// </summary>
        public static T GetItemFromFieldValue<T>(List<T> list, string fieldName, string value) {
            return default(T);
        }

        /// <summary>
        /// Time as clock text.
        /// </summary>
        public static string GetTimeFormat(int time) {
            return null;
        }

        /// <summary>
        /// Time as clock text in the given format (e.g. "00:00").
        /// </summary>
        public static string GetTimeFormat(int time, string format) {
            return null;
        }

        /// <summary>
        /// Loads a picture from an address into image.
        /// </summary>
        public static void LoadSpriteByWWW(string url, Image image) {
        }

        /// <summary>
        /// Runs callBack once the resources are loaded.
        /// </summary>
        public static void WaitForResLoad(Action callBack) {
        }
    }
}
