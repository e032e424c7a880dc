/*
 * Runs the trade panel. It builds the market rows at start, switches tabs, and creates and removes
 * the prefab rows for cash flow, cash statistics, orders, traded companies, regular orders, bank
 * loans, job applicants and price history, keeping lists of the rows it owns. Random companies,
 * bank loans and applicants are built from the name lists and ranges held here. Selection state
 * carries between calls: currAppointOrderItem links OnClickAppointOrderItem to
 * OnCurrAppointOrderEnsure, and currRegularOrder, set by ShowChooseRegularOrder, is the order that
 * the later quantity and effect-price setters edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 贸易面板管理：订单、贸易机会、定期贸易、银行贷款、现金流、统计、市场、公司、招聘
/// </summary>
public class TradeManage : MonoSingletonBase<TradeManage>
{
    /// <summary>
    /// 当前打开的分页 1订单 3招聘 4科技 5银行 13专利，-1为关闭
    /// </summary>
    public int openPanelIndex = -1;

    /// <summary>
    /// 分页按钮，下标即分页序号，每个带TradeTabButton
    /// </summary>
    public GameObject[] tabBtns;

    public Text cashFlowInfoText;
    public Text companyInfoText;

    /// <summary>
    /// 应聘者行所在的父级
    /// </summary>
    public Transform appointPeopleGridTrans;

    //名称组成
    public List<string> companyNameHeads = new List<string> { "华信", "远通", "恒达", "东方", "新源", "金桥" };
    /// <summary>
    /// Random company names join one head and one tail, and banks join one bank head with "银行";
    /// each list needs at least one entry for TryGetRandomStr.
    /// </summary>
    public List<string> companyNameTails = new List<string> { "贸易公司", "实业公司", "集团", "商行" };
    public List<string> companyTypes = new List<string> { "生产", "服务", "矿" };
    public List<string> bankNameHeads = new List<string> { "工商", "建设", "农业", "招商", "兴业" };

    //爆炸伤害
    public float explodeRadius = 3f;
    /// <summary>
    /// Base damage per person in SetPeopleExplodeHurt, scaled by a random 0.5–1.5 factor, so 40
    /// gives 20 to 60.
    /// </summary>
    public float explodeHurt = 40f;

    /// <summary>
    /// 价格走势最多显示条数
    /// </summary>
    public int maxPriceShowNum = 50;

    /// <summary>
    /// The rows this manager has created; the public properties below can swap a whole list, as
    /// RemoveBankLoan does.
    /// </summary>
    private List<BankLoanShowItem> bankLoanList = new List<BankLoanShowItem>();
    private List<OrderShowItem> orderList = new List<OrderShowItem>();
    private List<RegularOrdersShowItem> regularOrderList = new List<RegularOrdersShowItem>();
    private List<CashFlowShowItem> cashFlowItemList = new List<CashFlowShowItem>();
    private List<MarketShowItem> marketShowItemList = new List<MarketShowItem>();
    /// <summary>
    /// Companies already traded with, each added once by CreateOrder together with its company row.
    /// </summary>
    private List<Company> companyList = new List<Company>();

    /// <summary>
    /// The appointment row opened in the trade detail panel, kept until OnCurrAppointOrderEnsure
    /// confirms it.
    /// </summary>
    private AppointOrderShowItem currAppointOrderItem;
    /// <summary>
    /// The regular order whose details are on screen; the item quantity and effect-price handlers
    /// edit this order.
    /// </summary>
    private RegularOrdersShowItem currRegularOrder;

    public List<BankLoanShowItem> BankLoanList { get => bankLoanList; set => bankLoanList = value; }
    public List<OrderShowItem> OrderList { get => orderList; set => orderList = value; }
    public List<RegularOrdersShowItem> RegularOrderList { get => regularOrderList; set => regularOrderList = value; }
    public List<Company> CompanyList { get => companyList; set => companyList = value; }

    /// <summary>
    /// Builds one market row per tradable item once. Relation type 0 drops supply-only or
    /// purchase-only items only if 0 equals one of the CompanyRelationTypeEnum constants tested in
    /// TryGetTradeItems.
    /// </summary>
    void Start()
    {
        //市场物品
        List<Item> items = TryGetTradeItems(0);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.marketItemPrefab, MonoSingletonBase<GameManage>.Instance.marketItemGridTrans);
            MarketShowItem marketShowItem = obj.GetComponent<MarketShowItem>();
            marketShowItem.Item = items[i];
            marketShowItemList.Add(marketShowItem);
        }
    }

    #region 分页

    /// <summary>
    /// Rows call this to refresh only while their tab is the open one.
    /// </summary>
    public bool isAllowRefreshPanel(int index)
    {
        return openPanelIndex == index;
    }

    /// <summary>
    /// Stores the open tab and shows only the tab button whose array index matches, so an index of
    /// -1 or one past the array hides every panel; market held counts and the statistics rows are
    /// refreshed on every tab click.
    /// </summary>
    public void OnClickTab(int index)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        openPanelIndex = index;
        for (int i = 0; i < tabBtns.Length; i++)
        {
            tabBtns[i].GetComponent<TradeTabButton>().IsShowPanel = i == index;
        }
        for (int i = 0; i < marketShowItemList.Count; i++)
        {
            marketShowItemList[i].ShowHaveNum();
        }
        ShowCashStatistics();
    }

    #endregion

    #region 现金流与统计

    /// <summary>
    /// Rows are placed at the top of the grid but appended to the list's end, so list index 0 is
    /// always the oldest row.
    /// </summary>
    public void CreateCashFlowItem(Deal deal)
    {
        GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.cashFlowItemPrefab, MonoSingletonBase<GameManage>.Instance.cashFlowGridTrans);
        obj.transform.SetAsFirstSibling();
        CashFlowShowItem item = obj.GetComponent<CashFlowShowItem>();
        item.Deal = deal;
        cashFlowItemList.Add(item);
        //与交易记录一样最多保留40条
        if (cashFlowItemList.Count > 40)
        {
            // Once a 41st row arrives, the oldest row's object is destroyed and removed from the
            // list.
            Destroy(cashFlowItemList[0].gameObject);
            cashFlowItemList.RemoveAt(0);
        }
    }

    /// <summary>
    /// A null deal still plays the click sound but leaves the info text unchanged.
    /// </summary>
    public void OnClickCashFlowItem(Deal deal)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        if (deal == null) return;
        string str = deal.DealCompany.CompanyName + "\n" + deal.DealDate + "\n金额:" + deal.DealTotalPrice.ToString("F0") + "\n" + deal.DealInfo;
        if (deal.DealItems != null)
        {
            for (int i = 0; i < deal.DealItems.Count; i++)
            {
                // Each traded item adds a line with its name, count and unit price to two
                // decimals.
                str += "\n" + deal.DealItems[i].Item + "x" + deal.DealItems[i].Num + " (单价" + deal.DealItems[i].DealPrice.ToString("F2") + ")";
            }
        }
        cashFlowInfoText.text = str;
    }

    /// <summary>
    /// 最近days天的统计合计，没有数据返回null
    /// </summary>
    public CashStatistics GetStatisticsByDay(int days)
    {
        // Sums every stored day with day > today - days; e.g. today 20 and days 7 take days 14 to
        // 20. The result's day field holds the span length, not a day number.
        List<CashStatistics> list = MonoSingletonBase<PropertyManage>.Instance.CashStatisticsList;
        int today = (int)MonoSingletonBase<GameTimeManage>.Instance.TotalDay;
        CashStatistics total = null;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].day > today - days)
            {
                // The total is created only when a day matches, so the method returns null rather
                // than zeros when nothing falls in the range.
                if (total == null)
                {
                    total = new CashStatistics();
                    total.day = days;
                }
                total.tradeInCash += list[i].tradeInCash;
                total.tradeOtherInCash += list[i].tradeOtherInCash;
                total.tradeOutCash += list[i].tradeOutCash;
                total.tradeOtherOutCash += list[i].tradeOtherOutCash;
            }
        }
        return total;
    }

    /// <summary>
    /// 按天重建统计行
    /// </summary>
    public void ShowCashStatistics()
    {
        // Rebuilds from scratch: old rows are destroyed, then one row per stored day is created.
        Transform grid = MonoSingletonBase<GameManage>.Instance.cashStatisticsGridTrans;
        foreach (Transform t in grid)
        {
            Destroy(t.gameObject);
        }
        List<CashStatistics> list = MonoSingletonBase<PropertyManage>.Instance.CashStatisticsList;
        // Starts at 1 so the shared scale passed as MaxCash is never below 1, even for an empty
        // list or all-zero days.
        float maxCash = 1;
        for (int i = 0; i < list.Count; i++)
        {
            // Takes the largest of the four cash figures over all days, so every row uses the same
            // scale.
            maxCash = Mathf.Max(maxCash, list[i].tradeInCash, list[i].tradeOtherInCash, list[i].tradeOutCash, list[i].tradeOtherOutCash);
        }
        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.cashStatisticsItemPrefab, grid);
            CashstatisticsItem item = obj.GetComponent<CashstatisticsItem>();
            item.ItemInfo = "第" + list[i].day + "天";
            item.TradeInCash = list[i].tradeInCash;
            item.TradeOtherInCash = list[i].tradeOtherInCash;
            item.TradeOutCash = list[i].tradeOutCash;
            item.TradeOtherOutCash = list[i].tradeOtherOutCash;
            item.MaxCash = maxCash;
        }
    }

    #endregion

    #region 订单与公司

    /// <summary>
    /// Adds an order row and, for a company not yet in CompanyList by List.Contains, also records
    /// it and creates its company row.
    /// </summary>
    public OrderShowItem CreateOrder(Deal deal)
    {
        GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.orderShowItemPrefab, MonoSingletonBase<GameManage>.Instance.orderShowGridTrans);
        OrderShowItem order = obj.GetComponent<OrderShowItem>();
        order.OrderDeal = deal;
        OrderList.Add(order);
        //交易过的公司
        if (deal.DealCompany != null && !CompanyList.Contains(deal.DealCompany))
        {
            CompanyList.Add(deal.DealCompany);
            GameObject companyObj = Instantiate(MonoSingletonBase<GameManage>.Instance.companyShowItemPrefab, MonoSingletonBase<GameManage>.Instance.companyGridTrans);
            companyObj.GetComponent<CompanyShowItem>().Company = deal.DealCompany;
        }
        return order;
    }

    /// <summary>
    /// Removes the order from the list before destroying its row object.
    /// </summary>
    public void RemoveOrder(OrderShowItem order)
    {
        OrderList.Remove(order);
        Destroy(order.gameObject);
    }

    /// <summary>
    /// 可交易物品：故事模式允许且开放市场。1供货商不含只出货物品，2采购商不含只进货物品，其他不限
    /// </summary>
    private List<Item> TryGetTradeItems(int relationType)
    {
        // An item qualifies when it is open to the market, its type string or its name is allowed
        // by the current story mode, and it is not excluded by the relation type.
        List<string> storyStrs = MonoSingletonBase<StoryModeManage>.Instance.TryGetCurrStoryModeAllowItemTypes();
        List<string> storyNames = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyAllowItemNames;
        // FindAll returns a new list, so callers can remove entries without touching
        // itemClassList.
        return MonoSingletonBase<GameManage>.Instance.itemClassList.FindAll(x =>
            x.OpenToMarketType != OpenToMarketTypeEnum.None
            && (storyStrs.Contains(MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(x.ItemType)) || storyNames.Contains(x.ItemName))
            && !(relationType == CompanyRelationTypeEnum.HighRelation && x.OpenToMarketType == OpenToMarketTypeEnum.Supply)
            && !(relationType == CompanyRelationTypeEnum.LowRelation && x.OpenToMarketType == OpenToMarketTypeEnum.Purchase));
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1; an
    /// empty list makes the index out of range.
    /// </summary>
    private string TryGetRandomStr(List<string> strs)
    {
        return strs[Random.Range(0, strs.Count)];
    }

    /// <summary>
    /// Relation is random from -100 to 100, and reputation and operating situation are random from
    /// 0 to 100.
    /// </summary>
    public Company TryCreateRandomCompany(int relationType)
    {
        Company company = new Company();
        company.CompanyName = TryGetRandomStr(companyNameHeads) + TryGetRandomStr(companyNameTails);
        company.CompanyType = TryGetRandomStr(companyTypes);
        company.CompanyRelationType = relationType;
        company.CompanyRelation = Random.Range(-100f, 100f);
        company.CompanyReputation = Random.Range(0f, 100f);
        company.CompanyOpeSituation = Random.Range(0f, 100f);

        List<Item> items = TryGetTradeItems(relationType);
        // A HighRelation company gets its names in CompanyPurchase; any other relation type fills
        // CompanySupply.
        List<string> names = relationType == CompanyRelationTypeEnum.HighRelation ? company.CompanyPurchase : company.CompanySupply;
        // Picks 1 to 5 items, capped at what is available; e.g. 3 candidates and a roll of 5 take
        // all 3, and no candidates leave the company with no goods.
        int count = Mathf.Min(items.Count, Random.Range(1, 6));
        for (int i = 0; i < count; i++)
        {
            int k = Random.Range(0, items.Count);
            names.Add(items[k].ItemName);
            // Removing each pick draws without replacement, so no item name repeats.
            items.RemoveAt(k);
        }
        return company;
    }

    public void ShowChooseCompany(Company company)
    {
        if (company != null)
        {
            companyInfoText.text = company.TryGetCompanyInfo();
        }
    }

    /// <summary>
    /// Remembers the row before opening the detail panel so a later confirm can receive it;
    /// HighRelation companies show the purchase items, others show the supply items.
    /// </summary>
    public void OnClickAppointOrderItem(AppointOrderShowItem item)
    {
        //冷却中没有公司
        if (item.Company == null) return;
        currAppointOrderItem = item;
        MonoSingletonBase<TradeDetailManage>.Instance.OnOpenPanel(item.Company,
            item.Company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation ? item.DealPurchaseItems : item.DealSupplyItems, false);
    }

    public void OnCurrAppointOrderEnsure()
    {
        if (currAppointOrderItem != null)
        {
            currAppointOrderItem.OnClickReceive();
            // Cleared after receiving, so a second confirm does nothing.
            currAppointOrderItem = null;
        }
    }

    #endregion

    #region 定期贸易

    /// <summary>
    /// Creates a regular order row from saved or new values; items pass through
    /// CloneHelper.DeepCopyByXmlSeri, while the effect list is assigned as given.
    /// </summary>
    public void TryAddRegularOrderItem(int tradeType, List<DealItem> items, float intervalDay, int gameTime, int orderStatus, float dayTimer, List<RegularOrdersShowItem.RegularEffect> effects)
    {
        GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.regularOrderPrefab, MonoSingletonBase<GameManage>.Instance.regularOrderGridTrans);
        RegularOrdersShowItem order = obj.GetComponent<RegularOrdersShowItem>();
        order.TradeTyte = tradeType;
        order.ItemDetails = CloneHelper.DeepCopyByXmlSeri(items);
        order.RegularEffectList = effects;
        order.IntervalDay = intervalDay;
        order.GameTime = gameTime;
        order.OrderStatus = orderStatus;
        order.DayTimer = dayTimer;
        RegularOrderList.Add(order);
    }

    public void ShowChooseRegularOrder(RegularOrdersShowItem order)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // Set before the null check, so the quantity and price handlers target this order even
        // when it has no item details.
        currRegularOrder = order;
        Transform grid = MonoSingletonBase<GameManage>.Instance.regularOrderDetailItemTrans;
        foreach (Transform t in grid)
        {
            Destroy(t.gameObject);
        }
        if (order.ItemDetails == null) return;
        // Each slider cap is at least 4000 plus the trade detail maximum, and never below the
        // current quantity; e.g. 4000 + 1000 with a current 6000 gives a cap of 6000.
        int dealMaxNum = (int)(4000 + MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum);
        for (int i = 0; i < order.ItemDetails.Count; i++)
        {
            DealItem dealItem = order.ItemDetails[i];
            GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.regularOrderDetailItemPrefab, grid);
            RegularOrderDetailItem detailItem = obj.GetComponent<RegularOrderDetailItem>();
            detailItem.Item = dealItem.Item;
            detailItem.MaxNum = Mathf.Max(dealItem.Num, dealMaxNum);
            detailItem.CurrNum = dealItem.Num;
            detailItem.Price = MonoSingletonBase<ItemManage>.Instance.TryGetItemCurrPrice(dealItem.Item);
            // Looking up the effect creates a missing entry, so showing an order adds a default
            // effect for each of its items.
            RegularOrdersShowItem.RegularEffect effect = TryGetRegularEffect(dealItem.Item);
            detailItem.StartEffectPrice = effect.startEffectPrice;
            detailItem.EndEffectPrice = effect.endEffectPrice;
        }
    }

    /// <summary>
    /// Returns the current order's effect for an item, adding a new one when none exists; needs
    /// currRegularOrder and its effect list to be set.
    /// </summary>
    private RegularOrdersShowItem.RegularEffect TryGetRegularEffect(string itemName)
    {
        RegularOrdersShowItem.RegularEffect effect = currRegularOrder.RegularEffectList.Find(x => x.itemName == itemName);
        if (effect == null)
        {
            effect = new RegularOrdersShowItem.RegularEffect();
            effect.itemName = itemName;
            currRegularOrder.RegularEffectList.Add(effect);
        }
        return effect;
    }

    public void OnSetRegularOrderItemNum(string itemName, int num)
    {
        if (currRegularOrder == null || currRegularOrder.ItemDetails == null) return;
        // Only the first detail with a matching item name is changed, and the row is redrawn to
        // show it.
        DealItem dealItem = currRegularOrder.ItemDetails.Find(x => x.Item == itemName);
        if (dealItem != null)
        {
            dealItem.Num = num;
            currRegularOrder.SetShow();
        }
    }

    /// <summary>
    /// Writes the start or end trigger price into the item's effect, creating the effect first if
    /// missing.
    /// </summary>
    public void OnSetRegularOrderItemEffectPrice(string itemName, bool isStart, float price)
    {
        if (currRegularOrder == null) return;
        RegularOrdersShowItem.RegularEffect effect = TryGetRegularEffect(itemName);
        if (isStart)
        {
            effect.startEffectPrice = price;
        }
        else
        {
            effect.endEffectPrice = price;
        }
    }

    #endregion

    #region 银行

    public BankLoan TryCreateRandomBankLoan(BankLoan current)
    {
        BankLoan bankLoan = new BankLoan();
        //同一放贷窗口保持同一家银行
        if (current != null && current.Bank != null && !string.IsNullOrEmpty(current.Bank.CompanyName))
        {
            bankLoan.Bank = current.Bank;
        }
        else
        {
            bankLoan.Bank = new Company();
            bankLoan.Bank.CompanyName = TryGetRandomStr(bankNameHeads) + "银行";
            bankLoan.Bank.CompanyType = "服务";
            bankLoan.Bank.CompanyReputation = Random.Range(50f, 100f);
        }
        // Loan length is 30 to 180 days because the integer upper bound is exclusive.
        bankLoan.Day = Random.Range(30, 181);
        // Amount is 5 to 100 multiples of 10000, so 50000 to 1000000.
        bankLoan.Money = Random.Range(5, 101) * 10000f;
        bankLoan.InterestRate = Random.Range(0.0005f, 0.003f);
        return bankLoan;
    }

    public void OnClickBankItem(BankItem item)
    {
        // Only rows in state 0 that hold a loan can be taken.
        if (item.CurrState != 0 || item.Bankloan == null) return;
        BankLoan bankLoan = item.Bankloan;
        Deal deal = new Deal();
        deal.DealCompany = bankLoan.Bank;
        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
        // The deal id reuses the game date string.
        deal.DealId = deal.DealDate;
        deal.DealTotalPrice = bankLoan.Money;
        deal.DealType = 2;
        deal.DealInfo = "银行贷款";
        // The loan row, notice and row receipt happen only when PropertyManage accepts the
        // cash-in.
        if (MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal))
        {
            CreateBankLoanShowItem(bankLoan, deal.DealDate);
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("成功从" + bankLoan.Bank.CompanyName + "贷款" + bankLoan.Money.ToString("F0") + "元");
            item.OnClickReceive();
        }
    }

    /// <summary>
    /// 生成贷款行并加入列表
    /// </summary>
    public BankLoanShowItem CreateBankLoanShowItem(BankLoan bankLoan, string startDate)
    {
        // Used by OnClickBankItem after the money is credited; it returns the row so callers can
        // keep it.
        GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.bankLoanShowItemPrefab, MonoSingletonBase<GameManage>.Instance.bankLoanShowGridTrans);
        BankLoanShowItem loanItem = obj.GetComponent<BankLoanShowItem>();
        loanItem.Bankloan = bankLoan;
        loanItem.StartDate = startDate;
        BankLoanList.Add(loanItem);
        return loanItem;
    }

    public void RemoveBankLoan(BankLoanShowItem item)
    {
        //换成新列表，正在遍历旧列表的还款（GameJudge）不会跳过下一笔
        BankLoanList = BankLoanList.FindAll(x => x != item);
        // The row object is destroyed only after the list has been replaced.
        Destroy(item.gameObject);
    }

    #endregion

    #region 招聘

    public PeopleClass TryCreateRandomPeople()
    {
        PeopleClass people = new PeopleClass();
        people.PersonName = BaseTools.CreateRandomStr(2);
        // Only these three types are drawn, so a random applicant is never Normal.
        StaffTypeEnum[] staffTypes = { StaffTypeEnum.Hamal, StaffTypeEnum.Technician, StaffTypeEnum.Researchers };
        people.StaffType = staffTypes[Random.Range(0, staffTypes.Length)];
        people.ClothesColor = new Color(Random.value, Random.value, Random.value, 1f);
        people.CarryingWeight = Random.Range(50f, 110f);
        people.CarryOneTime = Random.Range(20f, 60f);
        // Move speed is the base speed scaled by 0.8 to 1.2.
        people.CurrMoveSpeed = MonoSingletonBase<GameManage>.Instance.moveSpeed * Random.Range(0.8f, 1.2f);
        people.Fatige = 0;
        // Monthly pay is rounded to a whole number between 2500 and 4500.
        people.Pay = Mathf.Round(Random.Range(2500f, 4500f));
        return people;
    }

    public void OnClickAppointPeopleItem(AppointPeopleItem item)
    {
        // Only rows in state 0 that hold an applicant can be hired; the row is marked received
        // after the hire.
        if (item.CurrState != 0 || item.PeopleClass == null) return;
        PeopleClass people = item.PeopleClass;
        MonoSingletonBase<FactoryInfoPanel>.Instance.TryAddPeople(people, MonoSingletonBase<GameManage>.Instance.createPeoplePosTrans.position,
            new List<int>(), false, string.Empty, 0, false, 1, 0, 100, 100);
        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(5, 1);
        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("成功雇佣" + people.GetStaffTypeStr() + people.PersonName);
        item.OnClickReceive();
    }

    /// <summary>
    /// 看完招聘广告：多一位一次性的应聘者
    /// </summary>
    public void CompleteViewStaffAds()
    {
        // Clones the first applicant row found under the grid as the template; with no row
        // present, nothing is added and no notice is shown.
        AppointPeopleItem template = appointPeopleGridTrans.GetComponentInChildren<AppointPeopleItem>();
        if (template != null)
        {
            GameObject obj = Instantiate(template.gameObject, appointPeopleGridTrans);
            // The clone is flagged as a one-time applicant.
            obj.GetComponent<AppointPeopleItem>().IsOnceTimes = true;
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("收到一份新的简历");
        }
    }

    #endregion

    #region 市场

    public void OnClickItemShow(Item item)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        Transform grid = MonoSingletonBase<GameManage>.Instance.itemPriceShowItemTrans;
        foreach (Transform t in grid)
        {
            Destroy(t.gameObject);
        }
        // Old price rows are cleared first, so an item without a price record leaves the grid
        // empty.
        ItemPriceChange priceChange = MonoSingletonBase<MarketManage>.Instance.GetItemPriceChange(item.ItemName);
        if (priceChange == null) return;
        List<ItemPriceChange.PriceChange> prices = priceChange.itemPriceList;
        // Shows only the newest maxPriceShowNum entries; e.g. 120 prices with a limit of 50 start
        // at index 70, while 30 prices start at 0.
        for (int i = Mathf.Max(0, prices.Count - maxPriceShowNum); i < prices.Count; i++)
        {
            GameObject obj = Instantiate(MonoSingletonBase<GameManage>.Instance.itemPriceShowItemPrefab, grid);
            ItemPriceShowItem showItem = obj.GetComponent<ItemPriceShowItem>();
            showItem.Item = item;
            showItem.PriceChange = prices[i];
        }
    }

    #endregion

    /// <summary>
    /// 爆炸或陨石落地伤及附近员工，isExplode为工厂爆炸
    /// </summary>
    public void SetPeopleExplodeHurt(RoomItem room, bool isExplode = false)
    {
        if (room == null) return;
        // Hurts everyone MapCamera returns within explodeRadius of the room.
        List<People> peoples = MonoSingletonBase<MapCamera>.Instance.GetRangePeopels(room.transform.position, explodeRadius);
        for (int i = 0; i < peoples.Count; i++)
        {
            // Damage is negative health scaled by a random 0.5–1.5, so a base of 40 removes 20 to
            // 60 per person.
            peoples[i].SetHp(-explodeHurt * Random.Range(0.5f, 1.5f), null);
        }
        string str = isExplode ? "【事故】" + room.RoomName + "发生爆炸" : "【事故】陨石坠落";
        // The notice reports the number of people hit, including zero.
        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice(str + "，" + peoples.Count + "名员工受伤");
    }
}
