/*
 * Modal text dialog that can also show a download percentage. Initialize sets the message, decides
 * whether a click closes it, and hides the progress text. While shown, downLoadProgress events
 * reveal and update that text, and the window raises itself to the top every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowWaringDialogWindow : UIWindowBase
{
    public Text contentText;
    public Text progress;

    /// <summary>
    /// The inspector default of true is overwritten by every Initialize call, whose own default is
    /// false.
    /// </summary>
    public bool isCloseWhenClick = true;

    public void Initialize(string content, bool isCloseWhenClick = false)
    {
        Debug.LogWarning("ShowWaringDialogWindow Initialize");
        contentText.text = content;
        this.isCloseWhenClick = isCloseWhenClick;
        progress.gameObject.SetActive(false);

        windowRoot.SetActive(true);
    }

    protected override void OnShowWindow()
    {
        GlobalEvent.AddEvent(EventEnum.downLoadProgress, ChangeDialogProgress);
    }
    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.downLoadProgress, ChangeDialogProgress);
    }

    public void Button_close()
    {
        // When closing is disabled, clicks are ignored and the window stays until hidden by other
        // code.
        if (isCloseWhenClick)
        {
            UIManager.Instance.HideWindow(this);
        }
    }
    /// <summary>
    /// 初始化 下载进度显示
    /// </summary>
    public void ChangeDialogProgress(params object[] pars)
    {
        // Expects a 0–1 fraction; it is truncated to an integer percent, so 0.456 shows "45%".
        float mBytesProgress = (float)pars[0];
        progress.gameObject.SetActive(true);
        progress.text = ((int)(mBytesProgress * 100)).ToString() + "%";
    }

    void Update()
    {
        // Called each frame so the dialog stays above windows opened after it.
        ShowInTop();
    }
}
