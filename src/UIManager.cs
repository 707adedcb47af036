using System;
using UnityEngine;

/// <summary>
/// Opens, hides and caches the windows. A window is found by its class name.
/// </summary>
public class UIManager : MonoBehaviour {
    static UIManager instance = null;

    public static UIManager Instance {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("UIManager");
                instance = obj.AddComponent<UIManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Opens the window of type T; callBack gets the window once it is initialized.
    /// </summary>
    public void OpenWindow<T>(Action<UIWindowBase> callBack = null) where T : UIWindowBase {
    }

    public void HideWindow(UIWindowBase window, Action callBack = null, bool isPlayAnim = true) {
    }

    public void HideWindow(string windowName, Action callBack = null, bool isPlayAnim = true) {
    }

    /// <summary>
    /// Hides the window and removes it from the cache.
    /// </summary>
    public void DestroyWindow(UIWindowBase window, Action callBack = null) {
    }

    /// <summary>
    /// The cached window of type T, shown or hidden, or null.
    /// </summary>
    public T GetUIWindowInCache<T>() where T : UIWindowBase {
        return null;
    }

    public UIWindowBase[] GetAllShowWindowInCache() {
        return new UIWindowBase[0];
    }
}
