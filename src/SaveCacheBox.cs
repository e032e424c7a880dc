/*
 * Plain serializable snapshot of one cache box; SaveManage copies each field to and from a live
 * CacheBox.
 */
using System.Collections.Generic;

/// <summary>
/// 保存的缓存箱
/// </summary>
[System.Serializable]
public class SaveCacheBox
{
    public float accommodation;
    public float appointNum;
    public int cacheBoxType;
    public string changeItemName;
    public ProductionMaterial currCacheItems;
    public bool isReport;
    public bool isShowPanel;
    /// <summary>
    /// 仓库不允许存放的物品
    /// </summary>
    public List<string> notAllowItems;
}
