/*
 * Shows one on-screen message at a time. ShowSystemNotice writes the text, logs it and restarts
 * the countdown from showTime, so a newer message replaces the old one and gets a full display
 * time. Update counts the timer down each frame and blanks the text once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 系统通知：在屏幕上显示几秒的提示信息，新通知替换旧通知
/// </summary>
public class SystemNotice : MonoSingletonBase<SystemNotice>
{
    public Text noticeText;

    [SerializeField]
    private float showTime = 3f; //显示时长（秒）

    private float timer;

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                noticeText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// 显示系统通知
    /// </summary>
    public void ShowSystemNotice(string message)
    {
        noticeText.text = message;
        timer = showTime;
        Debug.Log("【通知】" + message);
    }
}
