/*
 * Runs random world events that are tied to the game calendar. Each day change from GameTimeManage
 * starts a coroutine that waits 20 seconds and then calls CheckGameEvent. That check either rolls
 * for a new event or ages the active one and ends it with a chance that grows each day. A new
 * event gets a random kind and a rate whose range depends on the kind. BeginImmediateEvent then
 * shows a message box, and its confirm callback applies one-shot effects: cash, market prices or a
 * meteorite dig site. The single field gameEventItem holds the active event; other systems read
 * its effects through the TryGet methods, which fall back to empty or 1 when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEventManage : MonoSingletonBase<GameEventManage>
{
    /// <summary>
    /// CreateGameEventItem picks among all members at random. A new member therefore also needs a
    /// rate branch there and cases in TryGetGameEventTypeStr and TryGetGameEventInfo, or it gets no
    /// assigned rate and an empty name.
    /// </summary>
    public enum GameEventTypeEnum
    {
        Inflation,        //通货膨胀
        Deflation,        //通货紧缩
        InspiresOfWork,   //工作激励
        SlackOfWork,      //工作懈怠
        TradeRate,        //贸易汇率
        BalanceProSubsidy,        //行政比例补贴
        BalanceProFine,           //行政比例罚款
        MeteoriteLand     //陨石落地
    }


    /// <summary>
    /// Status label written by SetShowGameEventInfo: either the event name with its day count, or a
    /// no-event text.
    /// </summary>
    public Text gameEventInfoText;




    /// <summary>
    /// The one active event, or null when there is none. Checks, effect queries, the confirm
    /// callback and EndEvent all read this field, and EndEvent is the only place that clears it.
    /// </summary>
    private GameEventItem gameEventItem;
    public GameEventItem GameEventItem
    {
        get { return gameEventItem; }
        set { gameEventItem = value; }
    }

    int dayChanges;
    /// <summary>
    /// 时间计时器
    /// </summary>
    float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Hooks the day-change event from GameTimeManage so that day changes schedule delayed
        // checks.
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange; ;
    }

    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        dayChanges++;
        // dayChanges has just been incremented, so this holds from the first day change on and
        // each change starts its own coroutine.
        if (dayChanges >= 1)
        {
            StartCoroutine(CheckGameEventCoroutine());
        }
      
    }

    /// <summary>
    /// Waits 20 seconds of scaled game time after the day change, then runs a single check;
    /// coroutines from different days run independently of each other.
    /// </summary>
    IEnumerator CheckGameEventCoroutine()
    {
        yield return new WaitForSeconds(20);
        CheckGameEvent();
        yield return null;
    }

    /// <summary>
    /// 检查游戏事件
    /// </summary>
    public void CheckGameEvent()
    {  
        print("CheckGameEvent");
        // With no active event, rolls to create one: a 0.99 chance when the current story mode has
        // the compared name, 0.3 otherwise.
        if (GameEventItem == null)
        {
            if (MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName == "福祸相依")
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.99f)
                {
                    CreateGameEventItem();
                }
            }
            else
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
                {
                    CreateGameEventItem();
                }
            }
           
                     
        }
        else
        {
            // Ages the active event by one check and ends it with a chance that rises with age:
            // 10% at 1, 20% at 2, 50% at 3, 80% at 4, and for certain at 5. An event therefore
            // lasts at most five checks after it is created.
            GameEventItem.DurationTime++;
            if (GameEventItem.DurationTime >= 5)
            {
                EndEvent();
            }
            else if(GameEventItem.DurationTime >= 4)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.8f)
                {
                    EndEvent();
                }
            }
            else if (GameEventItem.DurationTime >= 3)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    EndEvent();
                }
            }
            else if (GameEventItem.DurationTime >= 2)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.2f)
                {
                    EndEvent();
                }
            }
            else if (GameEventItem.DurationTime >= 1)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.1f)
                {
                    EndEvent();
                }
            }

        }
        // Refreshes the label after every check; if EndEvent just ran, this shows the no-event
        // text.
        SetShowGameEventInfo();
    }

    /// <summary>
    /// 生成事件
    /// </summary>
    public void CreateGameEventItem()
    {
        // Starts a fresh event with zero duration and an empty item type name; only the inflation
        // and deflation branches fill in that name.
        GameEventItem = new GameEventItem();
        var vals = Enum.GetValues(typeof(GameEventTypeEnum)) as GameEventTypeEnum[];
        // The integer Random.Range excludes its maximum, so every one of the eight members is
        // equally likely.
        GameEventItem.gameEventType = vals[UnityEngine.Random.Range(0, vals.Length)];
        GameEventItem.DurationTime = 0;
        GameEventItem.ItemTypeName = string.Empty;
        // Both balance kinds land here, a 2-in-8 chance. The pollution level then decides the
        // final kind and rate; a level that matches no case keeps the random kind and the 0.01–0.2
        // rate.
        if (GameEventItem.gameEventType == GameEventTypeEnum.BalanceProFine
            || GameEventItem.gameEventType == GameEventTypeEnum.BalanceProSubsidy)
        {
            GameEventItem.GameEventRate = UnityEngine.Random.Range(0.01f, 0.2f);
            // The first two levels give a subsidy and the other four give a fine, with ranges
            // rising from 0.03–0.05 up to 0.15–0.2.
            switch (MonoSingletonBase<ItemStatisticManage>.Instance.TryGetPollutionLevel())
            {
                case "优秀":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProSubsidy;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.1f, 0.2f);
                    break;
                case "良好":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProSubsidy;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.01f, 0.1f);
                    break;
                case "有点污染":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProFine;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.03f, 0.05f);
                    break;
                case "污染":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProFine;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.05f, 0.1f);
                    break;
                case "严重污染":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProFine;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.1f, 0.15f);
                    break;
                case "污染爆表":
                    GameEventItem.gameEventType = GameEventTypeEnum.BalanceProFine;
                    GameEventItem.GameEventRate = UnityEngine.Random.Range(0.15f, 0.2f);
                    break;
            }
        }
        else if(GameEventItem.gameEventType == GameEventTypeEnum.Deflation)
        {
            // A deflation rate below 1 scales the price of one random item type down. The type
            // enum is converted to the name string that MarketManage uses as its key.
            GameEventItem.GameEventRate = UnityEngine.Random.Range(0.3f, 0.8f);
            var typevals = Enum.GetValues(typeof(ItemTypeEnum)) as ItemTypeEnum[];
            ItemTypeEnum itemTypeEnum = typevals[UnityEngine.Random.Range(0, typevals.Length)];
            GameEventItem.ItemTypeName = MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(itemTypeEnum);
        }
        else if (GameEventItem.gameEventType == GameEventTypeEnum.Inflation)
        {
            // An inflation rate of 1.5–3 scales the chosen item type's price up.
            GameEventItem.GameEventRate = UnityEngine.Random.Range(1.5f, 3f);
            var typevals = Enum.GetValues(typeof(ItemTypeEnum)) as ItemTypeEnum[];
            ItemTypeEnum itemTypeEnum = typevals[UnityEngine.Random.Range(0, typevals.Length)];
            GameEventItem.ItemTypeName = MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(itemTypeEnum);
        }
        else if (GameEventItem.gameEventType == GameEventTypeEnum.InspiresOfWork)
        {
            // Returned by TryGetWorkRate as a speed multiplier above 1.
            GameEventItem.GameEventRate = UnityEngine.Random.Range(1.5f, 3f);
        }
        else if (GameEventItem.gameEventType == GameEventTypeEnum.SlackOfWork)
        {
            // The slack rate stays below 1, so TryGetWorkRate slows work down.
            GameEventItem.GameEventRate = UnityEngine.Random.Range(0.6f, 0.8f);
        }
        else if (GameEventItem.gameEventType == GameEventTypeEnum.TradeRate)
        {
            // The trade multiplier can go either way around 1; TryGetTardeRate returns it.
            GameEventItem.GameEventRate = UnityEngine.Random.Range(0.5f, 1.5f);
        }
        else if(GameEventItem.gameEventType == GameEventTypeEnum.MeteoriteLand)
        {
            GameEventItem.GameEventRate = UnityEngine.Random.Range(0.5f, 1.5f);
        }
        // Every new event is announced at once, including the kinds that only have lasting
        // effects.
        BeginImmediateEvent();
    }

    /// <summary>
    /// 开始直接事件
    /// </summary>
    public void BeginImmediateEvent()
    {
        if (GameEventItem != null)
        {
            string showStr = "发生了事件[" + TryGetGameEventTypeStr(GameEventItem.gameEventType) + "] 可能会持续一段时间\n";
            // The amount is fixed from cash at announcement time and captured by the callback. For
            // example, cash 1,000,000 at rate 0.15 gives 150,000, whatever cash holds when the
            // player confirms.
            float price = MonoSingletonBase<PropertyManage>.Instance.Cash * GameEventItem.GameEventRate;
            bool isEnsure = true;
            if (GameEventItem.gameEventType == GameEventTypeEnum.BalanceProFine
            || GameEventItem.gameEventType == GameEventTypeEnum.BalanceProSubsidy)
            {
                //上限补贴
                if (GameEventItem.gameEventType == GameEventTypeEnum.BalanceProSubsidy)
                {
                    // Caps subsidies: cash 4,000,000 at rate 0.18 would give 720,000, but 500,000
                    // is paid. Fines have no cap.
                    price = price > 500000 ? 500000 : price;
                }
                

                //有70%几率 实施补贴/罚款，30%几率 后续不了了之！
                int sign = GameEventItem.gameEventType == GameEventTypeEnum.BalanceProFine ? -1 : 1;
                // A 70% roll decides whether the fine or subsidy is carried out. Other kinds keep
                // isEnsure true, so their confirm always applies.
                isEnsure = UnityEngine.Random.Range(0f, 100f) < 70f;
                if (isEnsure)
                {
                    showStr += "行政决定" + (sign > 0 ? "补贴" : "罚款") + price.ToString("F0");
                }
                else
                {
                    if (sign < 0)
                    {
                        showStr += "你为了罚款各种托关系，最终免除了此次罚款 " + price.ToString("F0");
                    }
                    else
                    {
                        showStr += "本来应该补贴的奖励 相关部门偷偷的放进自己的口袋... " + price.ToString("F0");
                    }
                     
                }
            }
            // Effects are applied only on confirm; cancel does nothing. The event still stays
            // active, so its work and trade rates keep applying through the getters. The null
            // check skips everything if EndEvent ran before the player confirmed.
            MessageBox.Show(showStr, MessageBoxType.Confirm, () =>
            {
                //确认事件
                if (isEnsure && GameEventItem != null)
                {
                    if (GameEventItem.gameEventType == GameEventTypeEnum.BalanceProFine
            || GameEventItem.gameEventType == GameEventTypeEnum.BalanceProSubsidy)
                    {
                        // A fine is recorded as a negative total and goes through TryCashOut; a
                        // subsidy stays positive and goes through TryCashIn.
                        int sign = GameEventItem.gameEventType == GameEventTypeEnum.BalanceProFine ? -1 : 1;
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        deal.DealTotalPrice = price * sign;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = "区域税务中心";         
                        deal.DealInfo = showStr;
                        if (sign < 0)
                        {
                            // A failed payment only shows a notice; nothing else is charged here.
                            bool isPaid = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
                            if (isPaid)
                            {
                                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("行政罚款" + price.ToString("F0") + "已支付！ ");
                            }
                            else
                            {
                                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足！无法支付行政罚款");
                            }
                        }
                        else
                        {
                            bool isReceived = MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal);
                            if (isReceived)
                            {
                                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("行政补贴" + price.ToString("F0") + "已到账！ ");
                            }
                        }
                    }
                    else if (GameEventItem.gameEventType == GameEventTypeEnum.Inflation
                      || GameEventItem.gameEventType == GameEventTypeEnum.Deflation)
                    {
                        // Applies the price rate for the event's item type; EndEvent later passes
                        // 1 for the same type.
                        MonoSingletonBase<MarketManage>.Instance.TrySetFlationItemPrice(gameEventItem.ItemTypeName, gameEventItem.GameEventRate);
                    }
                    else if (GameEventItem.gameEventType == GameEventTypeEnum.MeteoriteLand)
                    {
                        //创建矿产
                        string[] minerals = {"煤矿", "铁矿", "陨硫铁", "火成岩", "角烁岩"};
                      
                        // Picks one of the five mineral names and a random position, then adds a
                        // digging room there. Its storage is set to 50,000–99,998, because the
                        // integer maximum is excluded, and the site starts full.
                        string mineral = minerals[UnityEngine.Random.Range(0, minerals.Length)];
                        //随机找个区域位置
                        Vector2 randomPos = MonoSingletonBase<RoomManage>.Instance.TryGetRandomPos();
                        RoomItem createRoomItem = MonoSingletonBase<FactoryInfoPanel>.Instance.TryAddRoomItem(RoomTypeEnum.Digging, "陨石", mineral, randomPos, 2, false);
                        if (createRoomItem != null && createRoomItem.RoomType == RoomTypeEnum.Digging)
                        {
                            createRoomItem.Digging.DiggingName = mineral;
                            createRoomItem.Digging.TotalStorage = UnityEngine.Random.Range(50000, 99999);
                            createRoomItem.Digging.RemainStorage = createRoomItem.Digging.TotalStorage;
                        }
                        MonoSingletonBase<DiggingShowManage>.Instance.RefreshShow();
                        //和其它需要爆炸的物体一样 先创建这个物体 然后调用这个方法
                        MonoSingletonBase<TradeManage>.Instance.SetPeopleExplodeHurt(createRoomItem);                    
                    }
                }
                
            },
                    () =>
                    {
                        //取消按钮

                    });
        }
    }

    /// <summary>
    /// 结束
    /// </summary>
    public void EndEvent()
    {
        if (GameEventItem != null)
        {
            if (GameEventItem.gameEventType == GameEventTypeEnum.Inflation
                || GameEventItem.gameEventType == GameEventTypeEnum.Deflation)
            {
                // Passes 1 for the event's item type to undo the rate that was applied on confirm
                // or in ReSetGameEventItem.
                MonoSingletonBase<MarketManage>.Instance.TrySetFlationItemPrice(gameEventItem.ItemTypeName, 1f);
            }
        }
        GameEventItem = null;
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void ReSetGameEventItem(GameEventItem _gameEventItem)
    {
        // Ends the current event first so that its price change is undone. It then installs the
        // given event and reapplies only the inflation or deflation rate, with no message box, so
        // one-shot effects are not repeated.
        EndEvent();
        GameEventItem = _gameEventItem;
        if (GameEventItem.gameEventType == GameEventTypeEnum.Inflation
                || GameEventItem.gameEventType == GameEventTypeEnum.Deflation)
        {
            MonoSingletonBase<MarketManage>.Instance.TrySetFlationItemPrice(gameEventItem.ItemTypeName, gameEventItem.GameEventRate);
        }
        SetShowGameEventInfo();
    }

    /// <summary>
    /// 根据类型获取名称
    /// </summary>
    /// <param name="gameEventType"></param>
    /// <returns></returns>
    public string TryGetGameEventTypeStr(GameEventTypeEnum gameEventType)
    {
        // For inflation and deflation, the name uses the active event's ItemTypeName, whatever the
        // argument is, so it needs an active event.
        switch (gameEventType)
        {
            case GameEventTypeEnum.BalanceProFine:
                return "行政百分比罚款";
            case GameEventTypeEnum.BalanceProSubsidy:
                return "行政百分比补贴";
            case GameEventTypeEnum.Deflation:
                return GameEventItem.ItemTypeName + "通货紧缩";
            case GameEventTypeEnum.Inflation:
                return GameEventItem.ItemTypeName + "通货膨胀";
            case GameEventTypeEnum.InspiresOfWork:
                return "工作激励";
            case GameEventTypeEnum.SlackOfWork:
                return "工作懈怠";
            case GameEventTypeEnum.TradeRate:
                return "贸易汇率变化";
            case GameEventTypeEnum.MeteoriteLand:
                return "天外陨石";
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取详情说明
    /// </summary>
    /// <returns></returns>
    public string TryGetGameEventInfo()
    {
        // Builds the detail text for the active event. Rates are formatted to one decimal, so 0.08
        // shows as 0.1; meteorites have no rate line.
        if(gameEventItem != null)
        {
            switch (gameEventItem.gameEventType)
            {
                case GameEventTypeEnum.BalanceProFine:
                    return "[行政百分比罚款]\n区域工商、环保等相关部门进行了一次突击检查，但不幸的是贵公司在此次检查中违纪违规，经相关部门综合评定，决定按照公司金额百分比进行50%几率罚款!"
                        + "\n" + "罚款百分比" + gameEventItem.GameEventRate.ToString("F1") + string.Empty;
                case GameEventTypeEnum.BalanceProSubsidy:
                    return "[行政百分比补贴]\n区域工商、环保等相关部门进行了一次突击检查，可喜可贺！贵公司在此次检查中评分优秀，经相关部门综合评定，决定按照公司金额百分比进行50%几率奖赏补贴!"
                        + "\n" + "补贴百分比" + gameEventItem.GameEventRate.ToString("F1") + string.Empty;
                case GameEventTypeEnum.Deflation:
                    return "[" + GameEventItem.ItemTypeName + "通货紧缩]\n市场波动，区域内" + GameEventItem.ItemTypeName + "所有物品均受到波及，价格大幅下滑！"
                        + "\n" + "下滑幅度为:" + gameEventItem.GameEventRate.ToString("F1") + "\n请注意规避风险！";
                case GameEventTypeEnum.Inflation:
                    return "[" + GameEventItem.ItemTypeName + "通货膨胀]\n市场波动，区域内" + GameEventItem.ItemTypeName + "所有物品均受到波及，价格大幅上涨！"
                        + "\n" + "上涨幅度为:" + gameEventItem.GameEventRate.ToString("F1") + "\n请注意规避风险！";
                case GameEventTypeEnum.InspiresOfWork:
                    return "[工作激励]\n公司高层视察，对全体员工进行了慷慨激昂的演讲，画了张超大的饼！全体员工无不精神振奋，迎娶白富美，攀上高富帅指日可待！行动速度加成" 
                        + "\n" + "激励强度:" + gameEventItem.GameEventRate.ToString("F1") + "\n";
                case GameEventTypeEnum.SlackOfWork:
                    return "[工作懈怠]\n公司上下沉迷娱乐，消极怠工，行动速度加成" 
                        + "\n" + "懈怠强度:" + gameEventItem.GameEventRate.ToString("F1") + "\n";
                case GameEventTypeEnum.TradeRate:
                    return "[贸易汇率变化]\n受区域间进出口关税影响，所有进出口贸易总额需要关税或补贴！"
                        + "\n" + "价格加成+" + gameEventItem.GameEventRate.ToString("F1") + "\n" + "(贸易总额*汇率加成=最终贸易额)";
                case GameEventTypeEnum.MeteoriteLand:
                    return "[天外陨石]\n突然间的爆炸声响彻天空，一块巨大的陨石降落在这片区域";
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 设置事件展示详情
    /// </summary>
    public void SetShowGameEventInfo()
    {
        if (GameEventItem != null)
        {

            string str = TryGetGameEventTypeStr(GameEventItem.gameEventType);
            // Shows the event name and its age in checks, for example a name followed by " 3天".
            gameEventInfoText.text = str + " " + GameEventItem.DurationTime + "天";
        }
        else
        {
            gameEventInfoText.text = "当前无事件";
        }
    }

    /// <summary>
    /// 返回事件通货态度的物品类型
    /// </summary>
    /// <returns></returns>
    public string TryGetFlationEventItemType()
    {
        // Gives the affected item type name only during inflation or deflation, and empty
        // otherwise.
        if (GameEventItem != null)
        {
            if (GameEventItem.gameEventType == GameEventTypeEnum.Inflation
                || GameEventItem.gameEventType == GameEventTypeEnum.Deflation)
            {
                return gameEventItem.ItemTypeName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取工作速度相关
    /// </summary>
    /// <returns></returns>
    public float TryGetWorkRate()
    {
        // A neutral 1 unless a work event is active, so callers can always multiply by the result.
        if (GameEventItem != null)
        {
            if (GameEventItem.gameEventType == GameEventTypeEnum.InspiresOfWork
                || GameEventItem.gameEventType == GameEventTypeEnum.SlackOfWork)
            {
                return gameEventItem.GameEventRate;
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns the trade multiplier during a trade-rate event and a neutral 1 otherwise.
    /// </summary>
    public float TryGetTardeRate()
    {
        if (GameEventItem != null)
        {
            if (GameEventItem.gameEventType == GameEventTypeEnum.TradeRate)
            {
                return gameEventItem.GameEventRate;
            }
        }
        return 1;
    }
}
