/*
 * Drives random price changes for every item on a timer and keeps a per-item history of prices by
 * game day. Update runs ItemPriceChange at each interval, and each item may move up or down by a
 * random factor. The result is clamped around the item's base value, and every change is logged
 * through TryAddChangeList. Items of the active inflation type are left to TrySetFlationItemPrice,
 * which sets them from the base value times a rate, and GetItemPriceChange reads the history back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单项物品价格记录类
/// </summary>
[System.Serializable]
public class ItemPriceChange
{
    /// <summary>
    /// 物品名称
    /// </summary>
    public string itemName;

    /// <summary>
    /// Price history in the order of change, with one entry appended per change by
    /// MarketManage.TryAddChangeList.
    /// </summary>
    public List<PriceChange> itemPriceList;

    /// <summary>
    /// 单项记录属性： Day price
    /// </summary>
    [System.Serializable]
    public class PriceChange
    {
        /// <summary>
        /// Value from GameTimeManage.TryGetDayValue at the moment of the change.
        /// </summary>
        public float day;
        public float price;

    }

    public ItemPriceChange()
    {
        itemPriceList = new List<PriceChange>();
    }
}

/// <summary>
/// 市场波动数值属性控制
/// </summary>
public class MarketManage : MonoSingletonBase<MarketManage>
{
    /// <summary>
    /// Seconds accumulated by Update. It is reset to zero at each price round, so any overshoot
    /// past the threshold is dropped.
    /// </summary>
    private float timer = 0f; //每几秒触发价格变动计时器

    /// <summary>
    /// Multiplies marketChangeTime, so larger values slow changes down: 5 seconds times 2 gives one
    /// round every 10 seconds.
    /// </summary>
    [SerializeField]
    private float marketChangeRate = 1f; //商品价格变动频率
    [SerializeField]
    private float marketChangeTime = 5f; //商品价格变动间隔
    /// <summary>
    /// Scales the largest step factor a single change can draw; see the factor formula in
    /// ItemPriceChange.
    /// </summary>
    [SerializeField]
    private float marketChangeRange = 1f; //商品价格变动范围

    /// <summary>
    /// 市场物品价格波动变化记录表
    /// </summary>
    [SerializeField]
    List<ItemPriceChange> itemPriceChangeList;

    /// <summary>
    /// Multiplies every item's MarketChangeProb; once the product reaches 1, the item changes on
    /// every round.
    /// </summary>
    [SerializeField]
    private float marketChangeProbAddition = 1f; //商品每次变动是否生效概率调整


    public float MarketChangeRate
    {
        get { return marketChangeRate; }
        set { marketChangeRate = value; }
    }
    public float MarketChangeRange
    {
        get { return marketChangeRange; }
        set { marketChangeRange = value; }
    }
    public float Timer
    {
        get { return timer; }
        set { timer = value; }
    }
    public List<ItemPriceChange> ItemPriceChangeList
    {
        get { return itemPriceChangeList; }
        set { itemPriceChangeList = value; }
    }
    public float MarketChangeProbAddition
    {
        get { return marketChangeProbAddition; }
        set { marketChangeProbAddition = value; }
    }

    
    void Start()
    {
        // Start replaces any list set in the inspector with an empty one, and TryAddChangeList and
        // GetItemPriceChange rely on it existing.
        itemPriceChangeList = new List<ItemPriceChange>();
    }

    void Update()
    {
        Timer += Time.deltaTime;
        // With the default values of 5 and 1, a round runs once Timer passes 5 seconds.
        if (Timer > marketChangeTime * MarketChangeRate)
        {
            Timer = 0;
            //调整物品价格
            ItemPriceChange();
        }
    }


    /// <summary>
    /// 不同物品市场价格 基础*偏移区间
    /// </summary>
    private void ItemPriceChange()
    {
        List<Item> items = MonoSingletonBase <GameManage>.Instance.itemClassList;
        string flationItemType = MonoSingletonBase<GameEventManage>.Instance.TryGetFlationEventItemType();
        // Items whose type label equals the active inflation type are skipped here, because
        // TrySetFlationItemPrice sets their price instead.
        for (int i = 0; i < items.Count; i++)
        {
            //如果属于通货膨胀物品的所属类 则不波动，因为只能上升
            if (MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(items[i].ItemType) == flationItemType)
            {
                continue;
            }

            //设置物品可调整品率变化
            if (Random.Range(0f, 1f) <= items[i].MarketChangeProb * MarketChangeProbAddition)
            {
                float currPrice = items[i].MarketValue;
                float amount = Random.Range(1f, 1f + items[i].MarketValueOffest * MarketChangeRange / 10); //变化幅度
                // Draws from 0 to 1 raise the price and draws below 0 lower it, which gives
                // roughly even odds.
                float isUp = Random.Range(-1f, 1f); //正负号
                //更改市场物品价格
                if (isUp >= 0)
                {
                    // The factor is drawn from [1, 1 + MarketValueOffest * MarketChangeRange /
                    // 10]. With an offset of 2 and a range of 1 that is [1, 1.2], so a value of
                    // 100 rises to between 100 and 120, or falls to between about 83.3 and 100.
                    currPrice = items[i].MarketValue * Random.Range(1f, 1f + items[i].MarketValueOffest * MarketChangeRange / 10);
                }
                else
                {
                    currPrice = items[i].MarketValue / Random.Range(1f, 1f + items[i].MarketValueOffest * MarketChangeRange / 10);
                }

                //更改市场物品价格 物品初始价格*价格变动区间  物品初始价格/价格变动区间
                if (currPrice > items[i].MarketBaseValue * items[i].MarketValueOffest)
                {
                    // Clamps to [base / offset, base * offset]: a base of 100 with an offset of 2
                    // keeps the price between 50 and 200, whatever the step did.
                    currPrice = items[i].MarketBaseValue * items[i].MarketValueOffest;
                }
                else if (currPrice < items[i].MarketBaseValue / items[i].MarketValueOffest)
                {
                    currPrice = items[i].MarketBaseValue / items[i].MarketValueOffest;
                }

                items[i].MarketValue = currPrice;

                // Only items that changed get a history entry, so an item never picked has no
                // record.
                TryAddChangeList(items[i].ItemName, currPrice);
            }
        }
    }

    /// <summary>
    /// 尝试调整通货膨胀物品价格
    /// </summary>
    /// <param name="flationItemType"></param>
    /// <param name="rate"></param>
    public void TrySetFlationItemPrice(string flationItemType, float rate)
    {
        List<Item> items = MonoSingletonBase<GameManage>.Instance.itemClassList;
        for (int i = 0; i < items.Count; i++)
        {
            //如果属于通货膨胀物品的所属类 则按倍率设置价格
            if (MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(items[i].ItemType) == flationItemType)
            {
                // Computed from the base value, not the current one, so repeating a call with the
                // same rate does not compound: a base of 40 at rate 1.5 gives 60 each time.
                items[i].MarketValue = items[i].MarketBaseValue * rate;
                TryAddChangeList(items[i].ItemName, items[i].MarketValue);
            }
        }
    }

    /// <summary>
    /// 历史价格表新增变化
    /// </summary>
    private void TryAddChangeList(string itemName, float newPrice)
    {
        // i is declared outside the loop so the check below can tell whether the loop ran to the
        // end without a match.
        int i = 0;
        for (; i < ItemPriceChangeList.Count; i++)
        {
            if (ItemPriceChangeList[i].itemName == itemName)
            {
                ItemPriceChange.PriceChange _PriceChange = new ItemPriceChange.PriceChange();
                _PriceChange.day = MonoSingletonBase <GameTimeManage>.Instance.TryGetDayValue();
                _PriceChange.price = newPrice;
                ItemPriceChangeList[i].itemPriceList.Add(_PriceChange);
                break;
            }
        }

        if (i >= ItemPriceChangeList.Count)
        {
            // The first change for a name creates its record, so each name ends up with a single
            // ItemPriceChange entry.
            ItemPriceChange _ItemPriceChange = new ItemPriceChange();
            _ItemPriceChange.itemName = itemName;
            ItemPriceChange.PriceChange _PriceChange = new ItemPriceChange.PriceChange();
            _PriceChange.day = MonoSingletonBase<GameTimeManage>.Instance.TryGetDayValue();
            _PriceChange.price = newPrice;
            _ItemPriceChange.itemPriceList.Add(_PriceChange);
            ItemPriceChangeList.Add(_ItemPriceChange);
        }

    }

    /// <summary>
    /// 根据ItemName获取物品类历史价格信息
    /// </summary>
    /// <param name="_ItemName"></param>
    /// <returns></returns>
    public ItemPriceChange GetItemPriceChange(string _ItemName)
    {
        for (int i = 0; i < ItemPriceChangeList.Count; i++)
        {
            if (ItemPriceChangeList[i].itemName == _ItemName)
            {
                return ItemPriceChangeList[i];
            }
        }

        // Null when the item has not changed price since Start.
        return null;
    }
}
