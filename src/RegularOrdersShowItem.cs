/*
 * Drives one row of the recurring-trade list. It shows the order's settings and, while subscribed
 * to the game clock from Start until OnDestroy, turns them into real trades. Day-change events
 * count days in DayTimer. Time-change events fire a trade once DayTimer has reached IntervalDay
 * and the clock value has reached GameTime. A trade prices ItemDetails through
 * GetItemDetailTotalPrice, which also applies the RegularEffectList price windows, reprices the
 * item lines through ReSetDealItem, builds a Deal and sends it through TradeManage and
 * TransportCartManage; buy orders must also pass a cash-out check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RegularOrdersShowItem : MonoBehaviour
{

    public Text tradeTypeText;
    public Text intervalDayText;
    /// <summary>
    /// 定期时间点
    /// </summary>
    public Text startTimeText;
    public Text itemDetailText;
    public Text orderStatusText;
    public Text btnText;

    /// <summary>
    /// 交易类型 买 卖
    /// </summary>
    int tradeTyte = 0;
    /// <summary>
    /// 间隔天数
    /// </summary>
    float intervalDay = 0;
    /// <summary>
    /// 开始时间
    /// </summary>
    int gameTime;
    /// <summary>
    /// 订单详细
    /// </summary>
    List<DealItem> itemDetails;
    /// <summary>
    /// 订单状态 0.进行 1.暂停
    /// </summary>
    int orderStatus;
    /// <summary>
    /// 效果列表
    /// </summary>
    List<RegularEffect> regularEffectList = new List<RegularEffect>();

    /// <summary>
    /// 上次交易情况
    /// </summary>
    Deal lastDeal;
    /// <summary>
    /// 计时器
    /// </summary>
    float dayTimer = 0;
    /// <summary>
    /// Price window for one item: a trade is refused when that item's computed unit price is below
    /// startEffectPrice or above endEffectPrice, which defaults to 10000.
    /// </summary>
    [System.Serializable]
    public class RegularEffect
    {
        /// <summary>
        /// 目标商品
        /// </summary>
        public string itemName;
        /// <summary>
        /// 开始效果的商品价格
        /// </summary>
        public float startEffectPrice;
        /// <summary>
        /// 结束效果的商品价格
        /// </summary>
        public float endEffectPrice = 10000;


    }

    /// <summary>
    /// 1 means buy and 2 means sell in Instance_OnGameTimeChange; any other value never trades,
    /// though SetShow labels it as a sell.
    /// </summary>
    public int TradeTyte { get => tradeTyte; set => tradeTyte = value; }
    public float IntervalDay
    {
        get => intervalDay;
        // Setting IntervalDay or GameTime redraws the whole row through SetShow, so these setters
        // need every Text reference assigned.
        set
        {
            intervalDay = value;
            SetShow();
        }
    }

    public List<DealItem> ItemDetails { get => itemDetails; set => itemDetails = value; }
    public int OrderStatus
    {
        // Only the status and button labels are refreshed here; 0 means running and any other
        // value is shown as paused.
        get => orderStatus; set
        {
            orderStatus = value;
            orderStatusText.text = OrderStatus == 0 ? "正在进行" : "暂停";
            btnText.text = OrderStatus == 0 ? "暂停" : "开始";
        }
    }
    public Deal LastDeal { get => lastDeal; set => lastDeal = value; }
    /// <summary>
    /// Counts day-change events since the last trigger; Instance_OnGameTimeChange resets it to 0.
    /// </summary>
    public float DayTimer { get => dayTimer; set => dayTimer = value; }
    /// <summary>
    /// 开始时间
    /// </summary>
    public int GameTime
    {
        get => gameTime; set
        {
            gameTime = value;
            SetShow();
        }
    }
    public List<RegularEffect> RegularEffectList { get => regularEffectList; set => regularEffectList = value; }

    private void OnDestroy()
    {
        // The clock may already be gone during scene teardown.
        if (MonoSingletonBase<GameTimeManage>.Instance != null)
        {
            MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange -= Instance_OnGameDayChange;
            MonoSingletonBase<GameTimeManage>.Instance.OnGameTimeChange -= Instance_OnGameTimeChange;
        }
    }
    /// <summary>
    /// The row is subscribed to both clock events from Start until it is destroyed.
    /// </summary>
    private void Start()
    {
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
        MonoSingletonBase<GameTimeManage>.Instance.OnGameTimeChange += Instance_OnGameTimeChange;

        SetShow();
    }

    private void Instance_OnGameTimeChange(int _gameTime)
    {

        // Unity's overloaded == reports a destroyed object as null, so an event arriving after
        // destruction exits here.
        if (this == null)
        {
            return;
        }
        // Example: with IntervalDay 3 and GameTime 8, DayTimer is 3 after three day changes, and
        // the first time event of 8 or more passes. The reset comes before the status, price and
        // lane checks, so a paused order or a failed attempt still waits a full interval again.
        // With IntervalDay 0, every time event at or after GameTime triggers.
        if (DayTimer < IntervalDay || _gameTime < GameTime) return;
        DayTimer = 0;


        if (OrderStatus == 0)//开启状态
        {

            if (TradeTyte == 1)//买
            {
                // A negative total is the -1 from GetItemDetailTotalPrice, meaning some item fell
                // outside its RegularEffect window.
                float totalPriceAdd = GetItemDetailTotalPrice(ItemDetails, TradeTyte);
                if (totalPriceAdd < 0)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】失败！贸易订单有物品价格不在设定区间");
                    return;
                }

                // A negative result from TryGetStayPos means no lane is free for a transport cart;
                // the attempt is dropped until the next interval.
                if (MonoSingletonBase<TransportCartManage>.Instance.TryGetStayPos() < 0)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】已有运输车占据车道 请等待车道空余");
                    return;
                }
                Deal deal = new Deal();
                // Later trades keep the company of the last stored deal; only when there is none
                // does TradeManage supply a random high-relation company.
                if (lastDeal != null && lastDeal.DealCompany != null)
                {
                    deal.DealCompany = lastDeal.DealCompany;
                }
                else
                {
                    deal.DealCompany = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomCompany(CompanyRelationTypeEnum.HighRelation);
                }
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                // The id reuses the game date-time string.
                deal.DealId = deal.DealDate;
                // Item lines carry fresh prices that include the extra 1.2 factor from
                // ReSetDealItem, while the total below comes from GetItemDetailTotalPrice without
                // it.
                deal.DealItems = ReSetDealItem(ItemDetails, TradeTyte);
                // Buy totals are stored negated as money going out; a total of 300 is held as
                // -300.
                deal.DealTotalPrice = -totalPriceAdd;

                deal.DealInfo = "定期贸易进货订单";
                deal.DealType = 1;
                //检测资金是否足够支付出去
                bool isSuccess = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                // Only on success is the order created, marked Finish at once and given a type-1
                // cart, and only then does lastDeal change; a failed cash-out leaves lastDeal as
                // it was.
                if (isSuccess)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】进货订单生成成功，运输车已派出！");
                    OrderShowItem orderShowItem = MonoSingletonBase<TradeManage>.Instance.CreateOrder(deal);
                    orderShowItem.OrderStatus = OrderShowItem.orderStatusEnum.Finish;
                    MonoSingletonBase<TransportCartManage>.Instance.CreateTransportCart(orderShowItem, 1);
                    lastDeal = deal;
                    MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(6, 1);
                }
                else
                {
                    print("资金不足");
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】由于资金不足进货订单生成失败！");
                }
            }
            else if (TradeTyte == 2)//卖
            {
                float totalPriceAdd = GetItemDetailTotalPrice(ItemDetails, TradeTyte);
                if (totalPriceAdd < 0)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】失败！贸易订单有物品价格不在设定区间");
                    return;
                }

                if (MonoSingletonBase<TransportCartManage>.Instance.TryGetStayPos() < 0)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】已有运输车占据车道 请等待车道空余");
                    return;
                }
                Deal deal = new Deal();
                if (lastDeal != null && lastDeal.DealCompany != null)
                {
                    deal.DealCompany = lastDeal.DealCompany;
                }
                else
                {
                    deal.DealCompany = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomCompany(CompanyRelationTypeEnum.HighRelation);
                }
                deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealItems = ReSetDealItem(ItemDetails, TradeTyte);
                // Sell totals stay positive as income, and no cash-out check is made.
                deal.DealTotalPrice = totalPriceAdd;

                deal.DealInfo = "定期贸易出货订单";
                deal.DealType = 1;

                // The order keeps whatever status CreateOrder gives it and gets a type-2 cart; the
                // notice tells the player to finish and load it.
                OrderShowItem orderShowItem = MonoSingletonBase<TradeManage>.Instance.CreateOrder(deal);
                print("订单生成成功");
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【定期贸易】出货订单生成成功，运输车已派出！请完成订单并装载");

                MonoSingletonBase<TransportCartManage>.Instance.CreateTransportCart(orderShowItem, 2);
                // lastDeal is replaced on every sell that reaches this point.
                lastDeal = deal;
            }
        }
    }

    /// <summary>
    /// The day and dayStr arguments are unused; each event adds exactly one to DayTimer.
    /// </summary>
    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        if (this == null)
        {
            Destroy(this);
        }
        if (this != null)
        {
            DayTimer++;
        }
    }

    /// <summary>
    /// 获取物品详细单子
    /// </summary>
    List<DealItem> ReSetDealItem(List<DealItem> dealItemsCopy, int TradeTyte)
    {
        // Works on the list returned by CloneHelper.DeepCopyByXmlSeri instead of on dealItemsCopy;
        // a null or empty result is returned unchanged.
        List<DealItem> dealItems = CloneHelper.DeepCopyByXmlSeri(dealItemsCopy);

        if (dealItems != null && dealItems.Count > 0)
        {
            // The patent rate is fetched again only when the item type differs from the previous
            // line, so consecutive lines of one type share one PatentManage lookup.
            ItemTypeEnum? lastType = null;
            float lastRate = 1;
            for (int i = 0; i < dealItems.Count; i++)
            {
                dealItems[i].DealPrice = MonoSingletonBase<ItemManage>.Instance.TryGetItemCurrPrice(dealItems[i].Item);
                if (TradeTyte == 2)//卖 加上专利品牌
                {
                    ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItemType(dealItems[i].Item);
                    if (itemType != lastType)
                    {
                        lastRate = MonoSingletonBase<PatentManage>.Instance.GetItemPriceRate(itemType);
                        lastType = itemType;
                    }
                    // Example: current price 10, brand rate 1.5 and patent rate 2 give 30 before
                    // the final step.
                    dealItems[i].DealPrice = dealItems[i].DealPrice * MonoSingletonBase<BrandManage>.Instance.TryGetBradeItemPriceRate(dealItems[i].Item) * lastRate;
                }
                // Every line, buy or sell, is raised by 20 percent, so the example above ends at
                // 36.
                dealItems[i].DealPrice *= 1.2f;
            }
        }
        return dealItems;
    }
    /// <summary>
    /// Sums current unit price times Num over the lines, applying brand and patent rates for sells.
    /// Returns 0 for a null or empty list, and returns -1 as soon as an item's unit price is
    /// outside its RegularEffect window.
    /// </summary>
    float GetItemDetailTotalPrice(List<DealItem> dealItems, int TradeTyte)
    {
        float totalPriceAdd = 0;
        if (dealItems != null && dealItems.Count > 0)
        {

            for (int i = 0; i < dealItems.Count; i++)
            {
                float price = MonoSingletonBase<ItemManage>.Instance.TryGetItemCurrPrice(dealItems[i].Item);
                if (TradeTyte == 2)//卖 加上专利品牌
                {

                    price *= MonoSingletonBase<BrandManage>.Instance.TryGetBradeItemPriceRate(dealItems[i].Item);
                    // lastType is declared inside the loop, so the patent rate is looked up for
                    // every sold line.
                    ItemTypeEnum? lastType = null;
                    float lastRate = 1;
                    // TryGetItem has to return an item here, because its ItemType is read without
                    // a null check.
                    Item itemTemp = MonoSingletonBase<ItemManage>.Instance.TryGetItem(dealItems[i].Item);
                    if (itemTemp.ItemType != lastType)
                    {
                        lastRate = MonoSingletonBase<PatentManage>.Instance.GetItemPriceRate(itemTemp.ItemType);
                        lastType = itemTemp.ItemType;
                    }
                    price *= lastRate;
                }


                if (RegularEffectList != null && RegularEffectList.Count > 0)
                {
                    for (int k = 0; k < RegularEffectList.Count; k++)
                    {
                        // Only the first effect whose itemName matches is checked; the break skips
                        // any later entries for the same item.
                        if (RegularEffectList[k].itemName == dealItems[i].Item)
                        {
                            // Example: with a window of 5 to 20, a unit price of 25 makes the
                            // whole order return -1; a price equal to either bound passes.
                            if (price < RegularEffectList[k].startEffectPrice || price > RegularEffectList[k].endEffectPrice)
                            {
                                return -1;
                            }
                            break;
                        }
                    }
                }
                // The window is checked on the unit price, but the sum adds price times Num; 30
                // with Num 4 adds 120.
                totalPriceAdd += price * dealItems[i].Num;

            }
        }
        return totalPriceAdd;
    }

    /// <summary>
    /// 设置展示
    /// </summary>
    public void SetShow()
    {
        tradeTypeText.text = TradeTyte == 1 ? "买" : "卖";
        intervalDayText.text = "采购间隔\n" + IntervalDay + "天";
        startTimeText.text = "时间点\n" + GameTime + "时";
        orderStatusText.text = OrderStatus == 0 ? "正在进行" : "暂停";
        btnText.text = OrderStatus == 0 ? "暂停" : "开始";
        // Each line is written as name, then x, then Num, then a space; a null ItemDetails leaves
        // only the prefix.
        string detailStr = "内容:";
        if (ItemDetails != null)
        {
            for (int i = 0; i < ItemDetails.Count; i++)
            {
                detailStr += ItemDetails[i].Item + "x" + ItemDetails[i].Num + " ";
            }
        }
        itemDetailText.text = detailStr;
    }

    /// <summary>
    /// 点击修改
    /// </summary>
    public void OnClickItem()
    {
        // Hands this row to TradeManage so its chooser can edit the order.
        MonoSingletonBase<TradeManage>.Instance.ShowChooseRegularOrder(this);
    }
    /// <summary>
    /// 开启或暂停
    /// </summary>
    public void OnClickButton()
    {
        // The status flips between 0 and 1 through the OrderStatus setter, so the labels update;
        // any nonzero status becomes 0.
        if (OrderStatus == 0)
        {
            OrderStatus = 1;
        }
        else
        {
            OrderStatus = 0;
        }
    }
}
