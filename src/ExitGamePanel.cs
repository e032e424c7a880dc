using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 退出界面
/// </summary>
public class ExitGamePanel : MonoBehaviour
{
    /// <summary>
    /// 退出游戏界面
    /// </summary>
    public GameObject ExitGamePanelObj;
    /// <summary>
    /// 文本框
    /// </summary>
    public GameObject SpeakObj;
    /// <summary>
    /// 提示UI内容
    /// </summary>
    public Text speakText;

    /// <summary>
    /// 退出按钮文本
    /// </summary>
    public Text TextExitBtnText;
    /// <summary>
    /// 退出的类型 -1表示退出游戏
    /// >=0 加载的场景ID
    /// </summary>
    public int ExitTypeValue;

    bool isPanel = false;
    public bool IsPanel
    {
        get
        {
            return isPanel;
        }

        set
        {
            isPanel = value;
             // The setter also shows or hides ExitGamePanelObj, so the flag and the panel's
             // visibility always change together. ExitGamePanelObj must be assigned before Start
             // runs.
             ExitGamePanelObj.SetActive(IsPanel);
        }
    }
	// Use this for initialization
	void Start ()
    {
        IsPanel = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The !IsPanel test stops a second back press from replaying the pop-in while the panel is
        // already open.
        if (Input.GetKeyDown(KeyCode.Escape)  && !IsPanel)
        {
           ShowExitPanel();
        }
	}
    /// <summary>
    /// 显示退出的面板
    /// </summary>
    void ShowExitPanel()
    {
        IsPanel = true;
        // The panel text starts at one tenth of its size and grows to full size over 0.5 seconds.
        SpeakObj.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
        SpeakObj.transform.DOScale(new Vector3(1,1,1), 0.5f);
        

        // This uses the same sign test as OnClickExitBtn, so the prompt always matches what the
        // confirm button does.
        if (ExitTypeValue<0)
        {
            speakText.text = LTLocalization.GetText("确定要退出游戏吗?");
            TextExitBtnText.text = LTLocalization.GetText("确定退出");
        }
        else
        {
            speakText.text= LTLocalization.GetText("确定要切换页面吗?");
            TextExitBtnText.text = LTLocalization.GetText("确定切换");
        }
      
        
    }
    /// <summary>
    /// 退出游戏按钮
    /// </summary>
    public void OnClickExitBtn()
    {
        if (ExitTypeValue < 0)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.LoadScene(ExitTypeValue);
        }
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    public void OnClickBackBtn()
    {
        IsPanel = false;
    }
}
