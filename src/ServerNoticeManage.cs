/*
 * Fills a text box with server notices once at Start. The SelectNotice callback appends each
 * notice's Content followed by a blank line, and an empty result leaves the text as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerNoticeManage : MonoBehaviour
{
    public Text noticeText;

    private void Start()
    {
        Init();
    }

    void Init()
    {
        string noticeStr = string.Empty;
        MonoSingletonBase<BmobDataControl>.Instance.SelectNotice((notices) =>
        {
            if (notices.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < notices.Count; i++)
            {
                noticeStr += notices[i].Content + "\n\n";
            }
            noticeText.text = noticeStr;
        });

    }
}
