using UnityEngine;

/// <summary>
/// A window shown by UIManager from the prefab named after its type. OnAwake runs once when the
/// window is first made; each open runs Initialize, OnShowWindow, the opener's callback and, once
/// shown, OnShowWindowEnd; OnUpdate runs every frame while it is shown; hiding runs OnHideWindow.
/// </summary>
public class UIWindowBase : MonoBehaviour {
    public GameObject windowRoot;

    public virtual void Initialize() {
    }

    protected virtual void OnAwake() {
    }

    protected virtual void OnShowWindow() {
    }

    protected virtual void OnShowWindowEnd() {
    }

    protected virtual void OnHideWindow() {
    }

    protected virtual void OnUpdate() {
    }

    /// <summary>
    /// The back key: hides the window.
    /// </summary>
    public virtual void Button_Exit() {
        UIManager.Instance.HideWindow(this);
    }

    /// <summary>
    /// Puts the window above the others.
    /// </summary>
    public void ShowInTop() {
        transform.SetAsLastSibling();
    }

    internal void CallAwake() { OnAwake(); }
    internal void CallShow() { OnShowWindow(); }
    internal void CallShowEnd() { OnShowWindowEnd(); }
    internal void CallHide() { OnHideWindow(); }
    internal void CallUpdate() { OnUpdate(); }
}
