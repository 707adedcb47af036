using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示 短暂的提示， 比如金币增加 。
/// </summary>
public class SmallHintWindow : UIWindowBase
{
    public Text contentText;
    float durationToClose;
    string content;

    TimerRunStript timer;

    /// <summary>
    /// Hint window that stays for a given number of seconds and then hides itself. Initialize
    /// stores the text, and OnShowWindowEnd starts a one-shot timer.
    /// </summary>
    public void Initialize(float duration, string content)
    {
        this.durationToClose = duration;
        this.content = content;

        contentText.text = content;
    }
    protected override void OnShowWindowEnd()
    {
        // The countdown starts only once the show transition ends, so it does not cover the
        // opening.
        timer = TimerCallBackUtility.SetCallOnceTimer(durationToClose, () =>
        {
            UIManager.Instance.HideWindow(this);
            timer.StopTimer();
        });
        //用真实时间
        timer.ignoreTimeScale = true;
        timer.autoDestroyOnFinish = true;
    }

}
