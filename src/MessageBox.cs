/*
 * Shows one dialog at a time. It closes every dialog already under GameManage's messageBoxTrans,
 * instantiates the prefab there, sets its buttons from the type, and hooks up the callbacks and
 * message text.
 */
using UnityEngine;

public enum MessageBoxType
{
    //是否
    YesNO,
    //确认取消
    ConfirmCancel,
    //取消
    Cancel,
    //确认
    Confirm,
    //是
    Yes,
    //否
    No,
}

public class MessageBox
{
    //消息框预制体路径
    private static string _messageBoxPrefabPath = "UI/MessageBox";
    //消息框预制
    private static GameObject _messageBoxPrefab;
    //消息框对象
    private static GameObject _messageBox;

    /// <summary>
    /// 显示消息框
    /// </summary>
    /// <param name="info">显示的内容</param>
    /// <param name="type">显示的类型</param>
    /// <param name="confirmCallback">确认的回调方法</param>
    public static void Show(string info, MessageBoxType type = MessageBoxType.ConfirmCancel, System.Action confirmCallback = null, System.Action cancelCallback = null)
    {
        //加载预制体                  
        foreach (Transform item in MonoSingletonBase<GameManage>.Instance.messageBoxTrans)
        {
            // Each existing dialog destroys itself immediately, so only the new one remains under
            // the parent.
            item.gameObject.GetComponent<MessageBoxDialog>().OnCloseButtonClicked(null, null);
        }
        _messageBoxPrefab = MonoSingletonBase<GameManage>.Instance.messageBoxPrefab;
        _messageBox = GameObject.Instantiate(_messageBoxPrefab, MonoSingletonBase<GameManage>.Instance.messageBoxTrans);

        MessageBoxDialog messageBoxDialog = _messageBox.GetComponent<MessageBoxDialog>();
        messageBoxDialog.UpdateButton(type);

        // A null callback adds nothing, so that button then just closes the dialog.
        messageBoxDialog.OnConfirmEvent += confirmCallback;
        messageBoxDialog.OnCloseEvent += cancelCallback;
        messageBoxDialog.MessageText.text = info;

    }
}
