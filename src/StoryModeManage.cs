using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 故事模式
/// </summary>
[System.Serializable]
public class StoryMode
{
    /// <summary>
    /// 故事模式名称
    /// </summary>
    public string storyModeName;
    /// <summary>
    /// 故事模式内容
    /// </summary>
    public string storyContent;
    /// <summary>
    /// 故事模式初始材料
    /// </summary>
    public List<ProductionMaterial> storyInitMaterials;
    /// <summary>
    /// 故事模式初始金额
    /// </summary>
    public float storyInitMoney = 0;
    /// <summary>
    /// 故事初始的市场变化时间
    /// </summary>
    public float storyMarketChangeTime;

    /// <summary>
    ///添加行人的人流量
    /// </summary>
    public float storyPeopleMoveAddition;

    /// <summary>
    /// 添加行人的花费额
    /// </summary>
    public float storyPeoplePayAddition;

    /// <summary>
    /// 故事模式初始所拥有的科技集合
    /// </summary>
    public List<string> storyInitTechs = new List<string>();
    /// <summary>
    /// 故事模式的限制物品类型
    /// </summary>
    public List<string> storyLimitItemType = new List<string>();
    /// <summary>
    /// 故事模式的仅允许的物品类型
    /// </summary>
    public List<string> storyJustAllowItemType = new List<string>();
    /// <summary>
    /// 故事游戏模式仅允许的物品名称
    /// </summary>
    public List<string> storyAllowItemNames = new List<string>();

    /// <summary>
    /// 故事模式的初始房间数据
    /// </summary>
    public string storyInitRoomJson;


    /// <summary>
    /// Fills the STORYMODE_INFO_SHOW template from ConfigDict.App by replacing bracketed
    /// placeholders, and a placeholder absent from the template is just skipped. Numbers are
    /// rounded to whole units, so a starting money of 1500.6 shows as 1501.
    /// </summary>
    public string TryGetStoryInfoStr()
    {
        string infoStr = ConfigDict.App["STORYMODE_INFO_SHOW"];
        infoStr = infoStr.Replace("[storyModeName]", storyModeName);
        infoStr = infoStr.Replace("[storyContent]", storyContent);
        infoStr = infoStr.Replace("[storyInitMoney]", storyInitMoney.ToString("F0"));
        infoStr = infoStr.Replace("[storyMarketChangeTime]", storyMarketChangeTime.ToString("F0"));
        infoStr = infoStr.Replace("[storyPeopleMoveAddition]", storyPeopleMoveAddition.ToString("F0"));
        infoStr = infoStr.Replace("[storyPeoplePayAddition]", storyPeoplePayAddition.ToString("F0"));
        string matStr = string.Empty;
        // Each material is written as its name, "x" and its count, followed by a space. A null or
        // empty list replaces the placeholder with nothing.
        if (storyInitMaterials != null && storyInitMaterials.Count > 0)
        {
            for (int i = 0; i < storyInitMaterials.Count; i++)
            {
                matStr += storyInitMaterials[i].itemName + "x" + storyInitMaterials[i].itemNum + " ";
            }
        }
        infoStr = infoStr.Replace("[storyInitMaterials]", matStr);

        string techStr = string.Empty;
        // Techs are joined the same way, each followed by a space.
        if (storyInitTechs != null && storyInitTechs.Count > 0)
        {
            for (int i = 0; i < storyInitTechs.Count; i++)
            {
                techStr += storyInitTechs[i] + " ";
            }
        }
        infoStr = infoStr.Replace("[storyInitTechs]", techStr);
        return infoStr;
    }
}

/// <summary>
/// 情景模式背景展示 预设体功能脚本
/// </summary>
public class StoryModeItem : MonoBehaviour
{
    /// <summary>
    /// 情景模式标题文本组件
    /// </summary>
    public Text storyTitleText;

    /// <summary>
    /// 情景模式
    /// </summary>
    [SerializeField]
    private StoryMode storyMode;

    /// <summary>
    /// "RankList" sends clicks to the ranking screen, passing only the mode name. Any other value
    /// sends this item to StoryModeManage.
    /// </summary>
    public string clickMode;

    public StoryMode StoryMode
    {
        get
        {
            return storyMode;
        }

        set
        {
            storyMode = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        SetShow();
    }

    /// <summary>
    /// 设置显示
    /// </summary>
    private void SetShow()
    {
        // StoryMode has to be assigned before Start runs, either in the inspector or right after
        // the item is created.
        storyTitleText.text = storyMode.storyModeName;
    }

    /// <summary>
    /// 点击情景模式Item
    /// </summary>
    public void OnClickStoryModeItem()
    {
        if (clickMode == "RankList")
        {
            MonoSingletonBase<RankListManage>.Instance.OnClickStoryModeItem(storyMode.storyModeName);
        }
        else
        {
            MonoSingletonBase<StoryModeManage>.Instance.OnClickStoryModeItem(this);
        }
    }
}
