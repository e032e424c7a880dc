/*
 * Runs a single message dialog. Start wires the confirm and cancel buttons and plays a pop-in
 * scale. UpdateButton hides or relabels buttons for each MessageBoxType, and either button runs
 * its callback before the dialog destroys its own GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MessageBoxDialog : MonoSingletonBase<MessageBoxDialog>
{
    /// <summary>
    /// 信息框对象
    /// </summary>
    public GameObject SpeakObj;
    /// <summary>
    /// 取消按钮
    /// </summary>
    public GameObject CancelButton;
    /// <summary>
    /// 确认按钮
    /// </summary>
    public GameObject ConfirmButton;
    /// <summary>
    /// 对话文字
    /// </summary>
    public Text MessageText;
    /// <summary>
    /// 确认文字
    /// </summary>
    public Text ConfirmText;
    /// <summary>
    /// 取消文字
    /// </summary>
    public Text CancelText;

    public System.Action OnCloseEvent;
    public System.Action OnConfirmEvent;
    private bool isShowPanel;

    private void Start()
    {
        AddListener();

        // DOTween follows Time.timeScale by default, so while the game is paused the scale is left
        // at its prefab value instead of being set to 0.1 with no growth.
        if (Time.timeScale!=0)
        {
            SpeakObj.transform.localScale = new Vector3(.1f, .1f, .1f);
            SpeakObj.transform.DOScale(new Vector3(1, 1, 1), .5f);
        }

    }
    void AddListener()
    {
        if (CancelButton != null)
        {
            // Assigning onClick replaces any earlier handler on that button instead of adding to
            // it.
            EventTriggerListener.Get(CancelButton).onClick = OnCancelButtonClicked;
        }
        if (ConfirmButton != null)
        {
            EventTriggerListener.Get(ConfirmButton).onClick = OnConfirmButtonClicked;
        }
    }

    /// <summary>
    /// 确认按钮回调方法
    /// </summary>
    /// <param name="go"></param>
    private void OnConfirmButtonClicked(GameObject go)
    {
        // The callback runs before the destroy, so it can still read this dialog; if it throws,
        // the dialog is not closed.
        if (OnConfirmEvent != null)
        {
            OnConfirmEvent();
            this.OnCloseButtonClicked(null, null);
        }
        else
        {
            this.OnCloseButtonClicked(null, null);
        }
    }
    /// <summary>
    /// 取消按钮回调方法
    /// </summary>
    /// <param name="go"></param>
    private void OnCancelButtonClicked(GameObject go)
    {
        if (OnCloseEvent != null)
        {
            OnCloseEvent();
            this.OnCloseButtonClicked(null, null);
        }
        else
        {
            this.OnCloseButtonClicked(null, null);
        }

    }

    /// <summary>
    /// Both parameters are ignored, so callers pass null. The whole dialog object is removed at
    /// once, not at the end of the frame.
    /// </summary>
    public void OnCloseButtonClicked(GameObject go, BaseEventData eventData)
    {
        //移除对象
        GameObject.DestroyImmediate(this.gameObject);

    }


    /// <summary>
    /// 更新按钮
    /// </summary>
    /// <param name="type"></param>
    public void UpdateButton(MessageBoxType type)
    {
        // ConfirmCancel leaves the prefab as built. Yes and No keep a single button with new text,
        // and YesNO relabels both buttons.
        switch (type)
        {
            case MessageBoxType.ConfirmCancel:
                break;
            case MessageBoxType.Cancel:
                this.ConfirmButton.SetActive(false);
                break;
            case MessageBoxType.Confirm:
                this.CancelButton.SetActive(false);
                break;
            case MessageBoxType.No:
                this.ConfirmButton.SetActive(false);
                this.CancelText.text = "否";
                break;
            case MessageBoxType.Yes:
                this.CancelButton.SetActive(false);
                this.ConfirmText.text = "是";
                break;
            case MessageBoxType.YesNO:
                this.ConfirmText.text = "是";
                this.CancelText.text = "否";
                break;
            default:
                break;
        }
    }
}
