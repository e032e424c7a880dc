using UnityEngine;
using UnityEngine.UI;

//关于管理
public class AboutManage : MonoBehaviour
{
    public GameObject aboutPanel;
    public Text aboutText;
    //是否显示界面
    private bool isShowPanel = false;
    public bool IsShowPanel { get => isShowPanel; set { isShowPanel = value; aboutPanel.SetActive(IsShowPanel);} }


    // Start is called before the first frame update
    void Start()
    {
        // The text comes from the ABOUT config entry, and the panel starts hidden. The setter
        // needs aboutPanel assigned.
        SetShow();
        IsShowPanel = false;
    }

    //设置显示文本
    private void SetShow()
    {
        aboutText.text = ConfigDict.App["ABOUT"];
    }



    //开启关闭界面
    public void OnOpenPanel()
    {
        IsShowPanel = !IsShowPanel ;
    }
}
