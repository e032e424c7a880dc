/*
 * Drives the online ranking panel. Start builds one button per story mode and fills in the local
 * user ID and name. Choosing a mode runs a BmobDataControl query whose callback replaces the rows,
 * always creating ListNum rows. Renaming checks the name locally and remotely before saving it
 * both remotely and locally. Status messages clear themselves after 5 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankListManage : MonoSingletonBase<RankListManage>
{
    public GameObject rankListPanel;

    public GameObject rankShowItemPrefab;
    public Transform rankListGridTrans;

    public Text messageText;

    public Text userIdText;

    public Text currStoryModeText;

    public InputField userNameInput;

    public Transform storyItemGridTrans;
    public GameObject storyItemPrefab;

    private bool isShowPanel;

    /// <summary>
    /// The setter is the only place that shows or hides rankListPanel, so the flag and the panel
    /// stay in step.
    /// </summary>
    public bool IsShowPanel {
        get {
            return isShowPanel;
        }

        set {
            isShowPanel = value;
            rankListPanel.SetActive(IsShowPanel);
        }
    }

    [SerializeField]
    private int listNum = 20;

    public int ListNum {
        get {
            return listNum;
        }

        set {
            listNum = value;
        }
    }



    private void Start()
    {
        for (int i = 0; i < MonoSingletonBase<StoryModeManage>.Instance.storyModeBooks.Count; i++)
        {
            GameObject storyItemObj = Instantiate(storyItemPrefab,storyItemGridTrans);
            StoryModeItem tempStoryMode = storyItemObj.GetComponent<StoryModeItem>();
            tempStoryMode.StoryMode = MonoSingletonBase<StoryModeManage>.Instance.storyModeBooks[i];
            // "RankList" tells StoryModeItem which screen the button belongs to, so its click can
            // call back into OnClickStoryModeItem here.
            tempStoryMode.clickMode = "RankList";
        }

        string id=MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
        string userName = MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserName();
        userIdText.text = "我的ID：" + id;
        userNameInput.text = userName;
        IsShowPanel = false;
    }
    private void Update()
    {
        // The timer only advances while a message is shown and resets when the message is cleared,
        // so every message stays for about 5 seconds.
        if (messageText.text != string.Empty)
        {
            timer += Time.deltaTime;
            if (timer > 5)
            {
                timer = 0;
                messageText.text = string.Empty;
            }
        }
    }
    float timer;

    public void OnOpenPanel()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        IsShowPanel = !IsShowPanel;
    }

    /// <summary>
    /// The query is asynchronous; the list is replaced only when the callback runs, with at most
    /// ListNum results for the given story mode.
    /// </summary>
    public void OnRefreshList(string storyMode)
    {
        //刷新界面
        string id= MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
        string userName = MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserName();
        userIdText.text = "我的ID：" + id;
        userNameInput.text = userName;
        //刷新界面
        MonoSingletonBase<BmobDataControl>.Instance.SelectGameInfo(string.Empty, string.Empty, storyMode
            , ListNum, " ", gameinfos => {
                SetListShow(gameinfos);
            });
    }

    /// <summary>
    /// Always creates exactly ListNum rows. Rows beyond the returned results get a null RankItem,
    /// which rankShowItem shows as an empty placeholder. The RankItem is assigned in the same frame
    /// as Instantiate, before the row's Start reads it.
    /// </summary>
    public void SetListShow(List<GameInfo> gameInfos)
    {
        //先移除所有
        RemoveAllItem();
        //刷新界面参数
        for (int i = 0; i < ListNum; i++)
        {
            GameObject tempShowItem = Instantiate(rankShowItemPrefab, rankListGridTrans);
         if (i < gameInfos.Count)
            {
                RankItem rankItem = new RankItem();
                rankItem.num = i + 1;
                rankItem.userName = gameInfos[i].UserName;
                rankItem.day = (float)gameInfos[i].GameTime.Get();
                rankItem.money = (float)gameInfos[i].Coin.Get();
                rankItem.userId = gameInfos[i].UserId;
                tempShowItem.GetComponent<rankShowItem>().RankItem = rankItem;
            }
         else
            {
                tempShowItem.GetComponent<rankShowItem>().RankItem = null;
            }
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the old rows are still children
    /// while SetListShow adds the new ones.
    /// </summary>
    public void RemoveAllItem()
    {
        foreach (Transform item in rankListGridTrans)
        {
            Destroy(item.gameObject);
        }
    }

    public void OnClickReSetName()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);

        string userId= MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserId();
        string userName = MonoSingletonBase<SqlControl>.Instance.GetUserAnalysisUserName();
        string newUserName = userNameInput.text;
        // Names must be non-empty, shorter than 30 characters and different from the current name.
        if (newUserName == string.Empty)
        {
            messageText.text = "名称不可为空";
        }
        else if (newUserName.Length >= 30)
        {
            messageText.text = "名称不可超出30字符";
        }
        else if (newUserName == userName)
        {
            messageText.text = "名称未发生改变";
        }
        else
        {
            //可以改名
            //先查询
            MonoSingletonBase<BmobDataControl>.Instance.SelectGameInfo(string.Empty, newUserName, string.Empty, 10, string.Empty, gameInfoList => {

                // Any existing record with that name blocks the rename. The remote update and the
                // local save happen only after the query returns none.
                if (gameInfoList.Count > 0)
                {
                    messageText.text = "此名称已存在！";
                }
                else
                {
                    MonoSingletonBase<BmobDataControl>.Instance.UpdateUserName(userId, newUserName);
                    MonoSingletonBase<SqlControl>.Instance.SaveUserAnalysisUserId(newUserName, userId);
                }
            });
        }
    }

    public void OnClickStoryModeItem(string storyMode)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        currStoryModeText.text = "故事模式：" + storyMode;
        OnRefreshList(storyMode);
    }
}

/// <summary>
/// Plain data for one ranking row, passed from RankListManage to rankShowItem.
/// </summary>
public class RankItem
{
    public int num;
    public string userName;
    public float money;
    public float day;
    public string userId;

}
