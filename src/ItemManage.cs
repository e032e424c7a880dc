/*
 * Holds the item catalogue used across the game and translates ItemTypeEnum values to Chinese
 * category labels and back. ItemManageInit must run first: it takes the list GameManage exposes as
 * itemClassList and builds the label list from every enum value. Name lookups scan that list and
 * return a fixed fallback when nothing matches, and TrySetItemMarketValue restores saved prices
 * into it. The force-line region keeps a ForceLine prefab instance under GameManage's
 * forceLineGridTrans that follows a chosen object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 货物类
/// </summary>
[System.Serializable]
public class Item : BasePhyEntity
{

}

/// <summary>
/// 货物管理
/// </summary>
public class ItemManage : MonoSingletonBase<ItemManage>
{
    /// <summary>
    /// Catalogue searched by every name lookup below; it stays empty until ItemManageInit replaces
    /// it with GameManage's itemClassList.
    /// </summary>
    private List<Item> items = new List<Item>();


    /// <summary>
    /// Display labels in the same index order as itemTypeEnums, rebuilt on each ItemManageInit
    /// call.
    /// </summary>
    private List<string> itemTypes = new List<string>(); //存储物品类型

    /// <summary>
    /// Every ItemTypeEnum value, filled in ItemManageInit; TryGetItemType reads it, so that call
    /// has to have run first.
    /// </summary>
    private ItemTypeEnum[] itemTypeEnums;

    void Start()
    {


    }

    public void ItemManageInit()
    {
        items = MonoSingletonBase<GameManage>.Instance.itemClassList;
    
        itemTypes.Clear();
        itemTypeEnums = System.Enum.GetValues(typeof(ItemTypeEnum)) as ItemTypeEnum[];
        // itemTypes is built in the same loop, so label i always belongs to itemTypeEnums[i].
        for (int i = 0; i < itemTypeEnums.Length; i++)
        {
            itemTypes.Add(TryGetItemStr(itemTypeEnums[i]));
        }
    }

    /// <summary>
    /// 尝试获取物品String
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public string TryGetItemStr(ItemTypeEnum itemType)
    {
        // An enum value without a case here gets an empty label, which still shows up in
        // TryGetItemStrs, and TryGetItemType("") would return the first such value.
        switch (itemType)
        {
            case ItemTypeEnum.BoLi: return "玻璃类";
            case ItemTypeEnum.DianQi: return "电气类";
            case ItemTypeEnum.FangZhi: return "纺织类";
            case ItemTypeEnum.GangTie: return "钢铁类";
            case ItemTypeEnum.JiuShui: return "酒水类";
            case ItemTypeEnum.MuLei: return "木类";
            case ItemTypeEnum.NengYuan: return "能源类";
            case ItemTypeEnum.ShiPin: return "食品类";
            case ItemTypeEnum.ShuiGuo: return "水果类";
            case ItemTypeEnum.SuLiao: return "塑料类";
            case ItemTypeEnum.Zhi: return "纸类";
            case ItemTypeEnum.YunShu: return "运输类";
            case ItemTypeEnum.YunShi: return "陨石类";
            case ItemTypeEnum.JunGong: return "军工类";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取所有类型名称数组
    /// </summary>
    /// <returns></returns>
    public List<string> TryGetItemStrs()
    {
        // Returns the cached list itself, not a copy, so a caller that edits it changes the labels
        // every later caller sees.
        return itemTypes;
    }

    /// <summary>
    /// 根据物品类型 string 获取物品类型
    /// </summary>
    /// <param name="itemTypeStr"></param>
    /// <returns></returns>
    public ItemTypeEnum TryGetItemType(string itemTypeStr)
    {
        // Reverse lookup that rebuilds each label and compares it by exact string equality; the
        // first match wins.
        for (int i = 0; i < itemTypeEnums.Length; i++)
        {
            if (TryGetItemStr(itemTypeEnums[i]) == itemTypeStr)
            {
                return itemTypeEnums[i];
            }
        }
        // Any string that matches no label, null included, falls back to GangTie rather than
        // signalling failure.
        return ItemTypeEnum.GangTie;
    }

    /// <summary>
    /// 尝试获得物品（使用名称）
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public Item TryGetItem(string itemName)
    {
        // Linear scan by exact name; if names repeat, the earliest item in the list is returned.
        // The price, weight and sprite lookups below follow the same pattern.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemName == itemName)
            {
                return items[i];
            }
        }

        return null;
    }


    /// <summary>
    /// 尝试获得物品当前价格（使用名称）
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public float TryGetItemCurrPrice(string itemName)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemName == itemName)
            {
                return items[i].MarketValue;
            }
        }

        // An unknown name reads as price 0.
        return 0f;
    }


    /// <summary>
    /// 尝试获取物品重量
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public float TryGetItemWeight(string itemName)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemName == itemName)
            {
                return items[i].ItemWeight;
            }
        }

        // An unknown name reads as weight 1, not 0.
        return 1f;
    }


    /// <summary>
    /// 尝试获取物品ICON
    /// </summary>
    /// <returns></returns>
    public Sprite TryGetItemSprite(string itemName)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemName == itemName)
            {
                return items[i].ItemSprite;
            }
        }
        // Null for unknown names; ItemMove's ItemName setter keeps its previous sprite in that
        // case.
        return null;
    }
    /// <summary>
    /// 根据存档信息设置物品市场价格
    /// </summary>
    public void TrySetItemMarketValue(List<SaveItem> saveItems)
    {
        try
        {
            // A null or empty save list leaves every price as it is. Otherwise each item takes the
            // price of the first save entry with the same name, and items absent from the save
            // keep their current MarketValue.
            if (saveItems != null && saveItems.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    for (int j = 0; j < saveItems.Count; j++)
                    {
                        if (items[i].ItemName == saveItems[j].itemName)
                        {
                            items[i].MarketValue = saveItems[j].itemPrice;
                            break;
                        }
                    }
                }
            }
        }
        finally
        {

        }
    }



    #region 置顶物品货物

    /// <summary>
    /// Replaces whatever sits under forceLineGridTrans with one fresh ForceLine instance that
    /// follows forceObj.
    /// </summary>
    public void SetForceLine(GameObject forceObj)
    {
        //销毁格子
        foreach (Transform item in MonoSingletonBase <GameManage>.Instance.forceLineGridTrans)
        {
            // Unity's Destroy takes effect at the end of the frame. Until then the old children
            // stay under the parent and are still found by TryGetCurrForceLine and
            // IsForceLineFollowObj.
            Destroy(item.gameObject);
        }

        //重新创建
        GameObject grid = Instantiate(MonoSingletonBase <GameManage>.Instance.forceLinePrefab, MonoSingletonBase<GameManage>.Instance.forceLineGridTrans);
        grid.GetComponent<ForceLine>().FollowObj = forceObj;
        // Objects tagged RoomItem get a fixed 1080 by 670 size; any other tag keeps the size set
        // on the prefab.
        if (forceObj.tag == "RoomItem")
        {
            grid.GetComponent<ForceLine>().Width = 1080;
            grid.GetComponent<ForceLine>().Height = 670;
        }
    }


    /// <summary>
    /// Returns the first child of forceLineGridTrans that carries a ForceLine, or null when there
    /// is none.
    /// </summary>
    public GameObject TryGetCurrForceLine()
    {
        foreach (Transform item in MonoSingletonBase <GameManage>.Instance.forceLineGridTrans)
        {
            if (item != null && item.GetComponent<ForceLine>() != null)
            {
                return item.gameObject;
            }
        }
        return null;
    }


    /// <summary>
    /// True when any ForceLine under the grid currently follows exactly this GameObject reference.
    /// </summary>
    public bool IsForceLineFollowObj(GameObject obj)
    {
        foreach (Transform item in MonoSingletonBase<GameManage>.Instance.forceLineGridTrans)
        {
            if (item != null && item.GetComponent<ForceLine>() != null && item.GetComponent<ForceLine>().FollowObj == obj)
            {
                return true;
            }
        }
        return false;
    }
    #endregion 
}
