/*
 * Describes scenario presets and applies the chosen one to a new game. StoryMode holds a
 * scenario's starting cash, market change time, techs, rooms, materials and item-type limits, and
 * formats them into a text template. StoryModeItem is a clickable list entry that passes its
 * scenario either to a ranking list or to StoryModeManage. StoryModeManage restores the last
 * chosen scenario name from PlayerPrefs in Awake and saves a new pick on click. When a new game
 * starts, it applies the scenario over two frames in a coroutine, so the other managers have run
 * their Start first.
 */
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
    /// Fills the STORYMODE_INFO_SHOW template from ConfigDict by replacing bracketed placeholders
    /// with this scenario's values. Numbers print without decimals, and materials print as name, x
    /// and count, each followed by a space, so two of A and five of B become "Ax2 Bx5 ". An empty
    /// or null list replaces its placeholder with an empty string.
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
        if (storyInitMaterials != null && storyInitMaterials.Count > 0)
        {
            for (int i = 0; i < storyInitMaterials.Count; i++)
            {
                matStr += storyInitMaterials[i].itemName + "x" + storyInitMaterials[i].itemNum + " ";
            }
        }
        infoStr = infoStr.Replace("[storyInitMaterials]", matStr);

        string techStr = string.Empty;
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
    /// Only the exact value RankList sends the click to RankListManage; any other value, including
    /// empty, selects the scenario in StoryModeManage.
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
        // StoryMode must be assigned before this object's Start, because the title is written only
        // once.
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

/// <summary>
/// 故事模式管理
/// </summary>
public class StoryModeManage : MonoSingletonBase<StoryModeManage>
{
    /// <summary>
    /// 所有故事模式
    /// </summary>
    public List<StoryMode> storyModeBooks = new List<StoryMode>();

    /// <summary>
    /// 故事模式信息文本
    /// </summary>
    public Text storyInfoText;

    /// <summary>
    /// 是否允许资金不足时照常支出
    /// </summary>
    [SerializeField]
    private bool isIgnoreCash;

    /// <summary>
    /// Chosen in Awake and replaced by TrySetCurrStoryMode or a click; the allow-type lookup reads
    /// its lists.
    /// </summary>
    private StoryMode currStoryMode;

    public StoryMode CurrStoryMode
    {
        get { return currStoryMode; }
        set { currStoryMode = value; }
    }

    private void Awake()
    {
        // A missing or unknown saved name falls back to one fixed scenario name in storyModeBooks.
        string storyName = PlayerPrefs.GetString("storyMode");
        CurrStoryMode = storyModeBooks.Find(x => x.storyModeName == storyName);
        if (CurrStoryMode == null)
        {
            CurrStoryMode = storyModeBooks.Find(x => x.storyModeName == "富二代的娱乐人生");
        }
    }

    /// <summary>
    /// 新游戏设置当前故事模式，并应用其初始条件
    /// </summary>
    public void TrySetCurrStoryMode(string storyModeName)
    {
        // An unknown name changes nothing and starts no setup.
        StoryMode storyMode = storyModeBooks.Find(x => x.storyModeName == storyModeName);
        if (storyMode != null)
        {
            CurrStoryMode = storyMode;
            // 等所有物体Start完成（科技树列表等）后再应用
            StartCoroutine(InitStoryMode(storyMode));
        }
    }

    /// <summary>
    /// After the yield the order matters: rooms are created before materials, because
    /// TryAddMaterialToWareHouse only fills warehouse rooms already in FactoryInfoPanel's list.
    /// Pollution is recomputed last, once the rooms and goods exist.
    /// </summary>
    System.Collections.IEnumerator InitStoryMode(StoryMode storyMode)
    {
        // 资金先于其它Start应用（首批贸易机会按资金生成），Start完成后再设一次以更新排行榜
        MonoSingletonBase<PropertyManage>.Instance.Cash = storyMode.storyInitMoney;
        yield return null;
        MonoSingletonBase<PropertyManage>.Instance.Cash = storyMode.storyInitMoney;
        // The scenario's market change time is used directly as the market change rate.
        MonoSingletonBase<MarketManage>.Instance.MarketChangeRate = storyMode.storyMarketChangeTime;
        for (int i = 0; i < storyMode.storyInitTechs.Count; i++)
        {
            MonoSingletonBase<TechTreeManage>.Instance.SetUnLockTech(storyMode.storyInitTechs[i]);
        }
        if (!string.IsNullOrEmpty(storyMode.storyInitRoomJson))
        {
            List<SaveRoomItem> saveRoomItems = JsonConvert.DeserializeObject<List<SaveRoomItem>>(storyMode.storyInitRoomJson);
            for (int i = 0; i < saveRoomItems.Count; i++)
            {
                SaveRoomItem saveRoom = saveRoomItems[i];
                // The first non-null name among machine, digging and weapon is used, else empty,
                // so one call covers all three room kinds.
                string machineName = saveRoom.machine?.machineName ?? saveRoom.saveDigging?.diggingName ?? saveRoom.saveWeapon?.weaponName ?? string.Empty;
                Vector2 pos = saveRoom.roomPos.GetPos();
                MonoSingletonBase<FactoryInfoPanel>.Instance.TryAddRoomItem(saveRoom.roomType, saveRoom.roomName, machineName, pos, saveRoom.taskPriority, saveRoom.isInstallSolarPower);
                // Each position is also marked as created in RoomManage so it counts as occupied.
                MonoSingletonBase<RoomManage>.Instance.TrySetRoomCreateStatus(pos, true);
            }
        }
        if (storyMode.storyInitMaterials != null)
        {
            for (int i = 0; i < storyMode.storyInitMaterials.Count; i++)
            {
                TryAddMaterialToWareHouse(storyMode.storyInitMaterials[i].itemName, storyMode.storyInitMaterials[i].itemNum);
            }
        }
        MonoSingletonBase<ItemStatisticManage>.Instance.TryUpdatePollution();
    }

    /// <summary>
    /// 初始材料放入仓库存储箱
    /// </summary>
    private void TryAddMaterialToWareHouse(string itemName, float itemNum)
    {
        // Fills warehouse boxes in list order, using only boxes that are empty or already hold
        // this item and allow it, each up to its Accommodation. For example, 150 units into a box
        // of capacity 100 holding 30 and then an empty one go in as 70 and 80. Whatever does not
        // fit is not stored anywhere.
        List<RoomItem> roomItemList = MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList;
        for (int i = 0; i < roomItemList.Count && itemNum > 0; i++)
        {
            if (roomItemList[i].RoomType != RoomTypeEnum.Warehouse || roomItemList[i].WareHouse == null)
            {
                continue;
            }
            List<CacheBox> cacheBoxes = roomItemList[i].WareHouse.cacheBoxeList;
            for (int j = 0; j < cacheBoxes.Count && itemNum > 0; j++)
            {
                ProductionMaterial boxItems = cacheBoxes[j].CurrCacheItems;
                if ((boxItems.itemName == string.Empty || boxItems.itemName == itemName) && cacheBoxes[j].IsAllowItem(itemName))
                {
                    float num = Mathf.Min(itemNum, cacheBoxes[j].Accommodation - boxItems.itemNum);
                    if (num > 0)
                    {
                        boxItems.itemName = itemName;
                        boxItems.itemNum += num;
                        itemNum -= num;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取当前故事模式允许的物品类型
    /// </summary>
    public List<string> TryGetCurrStoryModeAllowItemTypes()
    {
        // A non-empty allow list wins outright and the limit list is then ignored; otherwise every
        // known item type is kept except empty strings and limited types. A new list is returned
        // each time, so callers can change it without touching the scenario.
        if (CurrStoryMode.storyJustAllowItemType.Count > 0)
        {
            return new List<string>(CurrStoryMode.storyJustAllowItemType);
        }
        List<string> itemTypes = new List<string>(MonoSingletonBase<ItemManage>.Instance.TryGetItemStrs());
        itemTypes.RemoveAll(x => x == string.Empty || CurrStoryMode.storyLimitItemType.Contains(x));
        return itemTypes;
    }

    /// <summary>
    /// The flag is set in the inspector; nothing in this class changes it.
    /// </summary>
    public bool IsIgnoreCash()
    {
        return isIgnoreCash;
    }

    /// <summary>
    /// 点击选择故事模式
    /// </summary>
    public void OnClickStoryModeItem(StoryModeItem storyModeItem)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        CurrStoryMode = storyModeItem.StoryMode;
        // Saving the name makes Awake pick this scenario on the next load.
        PlayerPrefs.SetString("storyMode", CurrStoryMode.storyModeName);
        storyInfoText.text = CurrStoryMode.TryGetStoryInfoStr();
    }
}
