/*
 * Keeps one instance of each window type, keyed by type name, under a Canvas created in Awake.
 * OpenWindow instantiates the prefab on first use and shows the window. HideWindow takes the
 * window out of shown and parks its callback in hiding until FinishHide deactivates it after the
 * real-time delay. The shown list drives the per-frame CallUpdate and the back key, while hiding
 * holds windows whose hide has started but not finished; reopening such a window cuts its hide
 * short. DestroyWindow removes a window from all three collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens, hides and keeps the windows. A window is made from Resources/UI/<type name> on its first
/// open and kept, hidden or shown, until it is destroyed. Opening and hiding play on real time, so
/// they work while the game is paused. The back key goes to the top-most shown window.
/// </summary>
public class UIManager : MonoBehaviour {
    static UIManager instance = null;

    /// <summary>
    /// When no UIManager exists yet, this creates one on a new GameObject; AddComponent runs its
    /// Awake at once, which sets instance and builds the canvas.
    /// </summary>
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
    /// Length of the open and hide animations, in real seconds.
    /// </summary>
    const float animTime = 0.2f;

    Transform uiRoot;
    Dictionary<string, UIWindowBase> windows = new Dictionary<string, UIWindowBase>();
    List<UIWindowBase> shown = new List<UIWindowBase>();
    Dictionary<UIWindowBase, Action> hiding = new Dictionary<UIWindowBase, Action>();

    void Awake() {
        instance = this;
        GameObject root = new GameObject("Canvas", typeof(RectTransform));
        root.AddComponent<Canvas>();
        uiRoot = root.transform;
    }

    public void OpenWindow<T>(Action<UIWindowBase> callBack = null) where T : UIWindowBase {
        string name = typeof(T).Name;
        UIWindowBase window;
        // A window destroyed outside DestroyWindow keeps its key, but Unity's null check treats it
        // as null, so the window is built again.
        if (!windows.TryGetValue(name, out window) || window == null) {
            GameObject prefab = Resources.Load<GameObject>("UI/" + name);
            if (prefab == null) {
                Debug.LogError("No window prefab: UI/" + name);
                return;
            }
            GameObject obj = Instantiate(prefab, uiRoot);
            obj.name = name;
            window = obj.GetComponent<T>();
            windows[name] = window;
            window.CallAwake();
        }
        // If the window is still inside its hide delay, this runs its hide callback and
        // deactivates it now, so the pending HideEnd later finds nothing in hiding and does
        // nothing; the window is reactivated below.
        FinishHide(window);
        // The last sibling draws on top and counts as the top-most window for the back key.
        window.transform.SetAsLastSibling();
        // Reopening a window that is already shown only runs Initialize and the callback again,
        // with no CallShow and no ShowEnd.
        if (shown.Contains(window)) {
            window.Initialize();
            if (callBack != null) {
                callBack(window);
            }
            return;
        }
        window.gameObject.SetActive(true);
        shown.Add(window);
        window.Initialize();
        window.CallShow();
        if (callBack != null) {
            callBack(window);
        }
        StartCoroutine(ShowEnd(window));
    }

    IEnumerator ShowEnd(UIWindowBase window) {
        yield return new WaitForSecondsRealtime(animTime);
        // Skipped if the window was hidden or destroyed during the delay.
        if (window != null && shown.Contains(window)) {
            window.CallShowEnd();
        }
    }

    public void HideWindow(UIWindowBase window, Action callBack = null, bool isPlayAnim = true) {
        // Hiding a null window or one that is not shown still calls the callback right away.
        if (window == null || !shown.Contains(window)) {
            if (callBack != null) {
                callBack();
            }
            return;
        }
        shown.Remove(window);
        window.CallHide();
        hiding[window] = callBack;
        if (isPlayAnim) {
            StartCoroutine(HideEnd(window));
        } else {
            // Without animation, the window is deactivated and its callback runs before HideWindow
            // returns.
            FinishHide(window);
        }
    }

    public void HideWindow(string windowName, Action callBack = null, bool isPlayAnim = true) {
        UIWindowBase window;
        // An unknown name gives a null window, which the overload above treats as already hidden.
        windows.TryGetValue(windowName, out window);
        HideWindow(window, callBack, isPlayAnim);
    }

    IEnumerator HideEnd(UIWindowBase window) {
        yield return new WaitForSecondsRealtime(animTime);
        FinishHide(window);
    }

    void FinishHide(UIWindowBase window) {
        Action callBack;
        // Does nothing unless a hide is pending for the window, so a hide started here and also
        // reached through OpenWindow or HideEnd finishes only once.
        if (!hiding.TryGetValue(window, out callBack)) {
            return;
        }
        hiding.Remove(window);
        if (window != null) {
            window.gameObject.SetActive(false);
        }
        if (callBack != null) {
            callBack();
        }
    }

    public void DestroyWindow(UIWindowBase window, Action callBack = null) {
        if (window != null) {
            if (shown.Remove(window)) {
                window.CallHide();
            }
            // The callback of a pending hide is dropped here without running; only the callBack
            // passed to DestroyWindow is called.
            hiding.Remove(window);
            windows.Remove(window.GetType().Name);
            Destroy(window.gameObject);
        }
        if (callBack != null) {
            callBack();
        }
    }

    /// <summary>
    /// The window if it has been made, shown or hidden.
    /// </summary>
    public T GetUIWindowInCache<T>() where T : UIWindowBase {
        UIWindowBase window;
        windows.TryGetValue(typeof(T).Name, out window);
        return window as T;
    }

    public UIWindowBase[] GetAllShowWindowInCache() {
        // Destroyed windows are pruned from shown on every call, and the returned copy lets
        // callers open or hide windows while they loop over it.
        shown.RemoveAll(w => w == null);
        return shown.ToArray();
    }

    void Update() {
        foreach (UIWindowBase window in GetAllShowWindowInCache()) {
            // A window hidden by an earlier window's CallUpdate in the same frame is skipped.
            if (shown.Contains(window)) {
                window.CallUpdate();
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            UIWindowBase top = null;
            foreach (UIWindowBase window in GetAllShowWindowInCache()) {
                // The top-most window is the one with the highest sibling index under the canvas,
                // which OpenWindow gives to each window it opens.
                if (top == null || window.transform.GetSiblingIndex() > top.transform.GetSiblingIndex()) {
                    top = window;
                }
            }
            if (top != null) {
                top.Button_Exit();
            }
        }
    }
}
