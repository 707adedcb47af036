using UnityEngine;

/// <summary>
/// Base of every window that UIManager opens. A window prefab is named after its class;
/// windowRoot is the object that holds the window's content.
/// </summary>
public class UIWindowBase : MonoBehaviour {
    public GameObject windowRoot;

    /// <summary>
    /// Called on every open, before OnShowWindow.
    /// </summary>
    public virtual void Initialize() {
    }

    /// <summary>
    /// Called once, when the window is first loaded.
    /// </summary>
    protected virtual void OnAwake() {
    }

    protected virtual void OnShowWindow() {
    }

    /// <summary>
    /// Called when the show animation has ended.
    /// </summary>
    protected virtual void OnShowWindowEnd() {
    }

    protected virtual void OnHideWindow() {
    }

    /// <summary>
    /// Called every frame while the window is shown.
    /// </summary>
    protected virtual void OnUpdate() {
    }

    /// <summary>
    /// Back key / close button of the window.
    /// </summary>
    public virtual void Button_Exit() {
    }

    /// <summary>
    /// Puts the window above all other shown windows.
    /// </summary>
    public void ShowInTop() {
    }
}
