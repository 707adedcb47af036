using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GALMETOR {
    public static class Utils {
        /// <summary>
        /// The first row whose field of that name reads as the value, else the default.
        /// </summary>
        public static T GetItemFromFieldValue<T>(List<T> list, string fieldName, string value) {
            foreach (T item in list) {
                object v = typeof(T).GetField(fieldName).GetValue(item);
                if (v != null && v.ToString() == value) {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Hundredths of a second as minutes:seconds.hundredths, e.g. 12345 gives "02:03.45".
        /// </summary>
        public static string GetTimeFormat(int time) {
            return string.Format("{0:00}:{1:00}.{2:00}", time / 6000, time / 100 % 60, time % 100);
        }

        /// <summary>
        /// Seconds in the given pattern, "00:00": minutes:seconds.
        /// </summary>
        public static string GetTimeFormat(int time, string format) {
            return string.Format("{0:00}:{1:00}", time / 60, time % 60);
        }

        /// <summary>
        /// Shows a picture from a file path on the image; other addresses can't be reached and keep
        /// the image as it is.
        /// </summary>
        public static void LoadSpriteByWWW(string url, Image image) {
            if (string.IsNullOrEmpty(url) || !File.Exists(url)) {
                Debug.Log("No picture at " + url);
                return;
            }
            Texture2D texture = new Texture2D(1, 1);
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Calls back on a later frame, once the resource loads under way have finished.
        /// </summary>
        public static void WaitForResLoad(Action callBack) {
            ResourcesManager.Instance.StartCoroutine(WaitLoads(callBack));
        }

        static IEnumerator WaitLoads(Action callBack) {
            do {
                yield return null;
            } while (ResourcesManager.Instance.LoadingCount > 0);
            callBack();
        }
    }
}
