/*
 * Tracks factory statistics: a pollution level from the machines in plant rooms, stock counts
 * summed over all cache boxes, and a per-period tally of item output and use. Pollution is
 * computed at Start and again each time the timer passes RefreshTime, when Update also clears the
 * tally. The FactoryInfoPanel and TaskQueueManage singletons must exist when these methods run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品统计管理：库存数量、生产消耗统计、工厂污染
/// </summary>
public class ItemStatisticManage : MonoSingletonBase<ItemStatisticManage>
{
    public Text pollutionText;

    [SerializeField]
    private float refreshTime = 10f; //统计刷新间隔（秒）

    /// <summary>
    /// 污染等级及其上限（不含），超过最后一级为污染爆表
    /// </summary>
    private static readonly string[] pollutionLevels = { "优秀", "良好", "有点污染", "污染", "严重污染" };
    private static readonly float[] pollutionLimits = { 10, 30, 60, 100, 200 };

    private float pollutionValue;
    private float timer;

    /// <summary>
    /// 本统计周期内各物品的产出（正）与消耗（负）
    /// </summary>
    private Dictionary<string, int> currHandlingCapacities = new Dictionary<string, int>();

    public float RefreshTime
    {
        get { return refreshTime; }
        set { refreshTime = value; }
    }

    void Start()
    {
        TryUpdatePollution();
    }

    void Update()
    {
        timer += Time.deltaTime;
        // The timer resets to 0 rather than subtracting RefreshTime, so leftover time in the frame
        // that crosses the limit is dropped.
        if (timer > RefreshTime)
        {
            timer = 0;
            // Clearing here makes each tally cover one refresh period only.
            currHandlingCapacities.Clear();
            TryUpdatePollution();
        }
    }

    /// <summary>
    /// 重新计算工厂污染值
    /// </summary>
    public void TryUpdatePollution()
    {
        float value = 0;
        List<RoomItem> roomItemList = MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList;
        for (int i = 0; i < roomItemList.Count; i++)
        {
            // Only plant rooms that hold a machine count; other rooms add nothing, and an empty
            // list gives 0.
            if (roomItemList[i].RoomType == RoomTypeEnum.Plant && roomItemList[i].Machine != null)
            {
                value += roomItemList[i].Machine.TryGetMachinePollutionValue();
            }
        }
        pollutionValue = value;
        pollutionText.text = TryGetPollutionLevel();
    }

    /// <summary>
    /// 获取污染等级
    /// </summary>
    public string TryGetPollutionLevel()
    {
        // The first limit the value is below picks the level: 25 is not below 10 but is below 30,
        // giving 良好, while 200 or more passes every limit and gives 污染爆表.
        for (int i = 0; i < pollutionLimits.Length; i++)
        {
            if (pollutionValue < pollutionLimits[i])
            {
                return pollutionLevels[i];
            }
        }
        return "污染爆表";
    }

    /// <summary>
    /// 获取污染提示信息
    /// </summary>
    public string TryGetPollutionStr()
    {
        return "工厂污染值：" + pollutionValue.ToString("F1") + "\n污染等级：" + TryGetPollutionLevel();
    }

    /// <summary>
    /// 获取所有存储箱中某物品的数量
    /// </summary>
    public float TryGetItemNum(string itemName)
    {
        float num = 0;
        List<CacheBoxManageItem> cacheBoxList = MonoSingletonBase<TaskQueueManage>.Instance.AllCacheBoxList;
        for (int i = 0; i < cacheBoxList.Count; i++)
        {
            // Boxes are matched by the name of the item they currently hold, so every box holding
            // that item adds its count.
            if (cacheBoxList[i].CacheBox.CurrCacheItems.itemName == itemName)
            {
                num += cacheBoxList[i].CacheBox.CurrCacheItems.itemNum;
            }
        }
        return num;
    }

    /// <summary>
    /// 记录物品的产出（正）或消耗（负）
    /// </summary>
    public void TryAddItemHandlingCapacities(string itemName, int num)
    {
        int value;
        // TryGetValue leaves value at 0 for a new name, so the first call stores num; adding +5
        // then -2 gives 3.
        currHandlingCapacities.TryGetValue(itemName, out value);
        currHandlingCapacities[itemName] = value + num;
    }
}
