/*
 * Runs the trade order panel: it lists priced offer items for one company, totals the quantities
 * set on the rows, and turns the order into a deal, an order and a transport cart. Start builds
 * one PrePayItem row per item that the current story mode allows and that is open to the market,
 * plus a filter button per allowed item type, then hides the panel. OnOpenPanel is called directly
 * or through OnLookForCompany, which invents a random company and its prices. It binds the company
 * and the offer and keeps the matching rows in currPrePayItemList. SetAllChooseItem caches
 * allPrice and allNum from those rows, and OnClickEnsure reads the cached totals, so the calls
 * must run in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TradeDetailManage : MonoSingletonBase<TradeDetailManage>
{
    /// <summary>
    /// Panel root. It must carry a CanvasGroup, since IsShowPanel reads it on every change.
    /// </summary>
    public GameObject tradeDetailObj;
    public GameObject tradePreShowItemPrefab;
    public Transform tradeShowGrid;
    public Transform allBtnGridTrans;

    public Text companyText;
    public Text detailTitleText;
    public Text companyRelationText;
    public Text companyReputationText;
    public Text compantPurchaseText;
    public Text companyRelationInfoText;
    public Text allPriceText;
    public Text allNumText;
    
    public Text readyTimeText;
    public Toggle isCreateRegularOrderToggle;
    public InputField regularOrderIntervalInput;
    private float allPrice;
    private float allNum;

    private bool isShowPanel;

    /// <summary>
    /// Hides by zeroing alpha and blocking input rather than deactivating the object, so the panel
    /// and its rows stay active while hidden.
    /// </summary>
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }
        set
        {
            isShowPanel = value;
            if (IsShowPanel)
            {
                tradeDetailObj.GetComponent<CanvasGroup>().alpha = 1;
                tradeDetailObj.GetComponent<CanvasGroup>().interactable = true;
                tradeDetailObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                tradeDetailObj.GetComponent<CanvasGroup>().alpha = 0;
                tradeDetailObj.GetComponent<CanvasGroup>().interactable = false;
                tradeDetailObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    private Company company;

    /// <summary>
    /// Added to the upper bound of random offer quantities in OnLookForCompany. With 1000,
    /// quantities fall in 500..4999, since the integer Random.Range excludes its maximum.
    /// </summary>
    private float dealMaxNum;

    public float DealMaxNum
    {
        get
        {
            return dealMaxNum;
        }

        set
        {
            dealMaxNum = value;
        }
    }

    /// <summary>
    /// prePayItemList holds every row built in Start. currPrePayItemList is the subset kept by the
    /// latest OnOpenPanel, and filtering and totals only touch that subset.
    /// </summary>
    private List<PrePayItem> prePayItemList = new List<PrePayItem>();
    private List<PrePayItem> currPrePayItemList = new List<PrePayItem>();



    // Use this for initialization
    void Start()
    {
        IsShowPanel = true;



        List<string> storyStrs = MonoSingletonBase<StoryModeManage>.Instance.TryGetCurrStoryModeAllowItemTypes();
        List<string> storyNames = MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyAllowItemNames;

        //根据ItemClassList初始化所有PrePayItem
        for (int i = 0; i < MonoSingletonBase<GameManage>.Instance.itemClassList.Count; i++)
        {
            Item item = MonoSingletonBase<GameManage>.Instance.itemClassList[i];
            // A row is made when the item's type string is allowed or its name is listed by name;
            // items whose market type is None get no row.
            if (storyStrs.Contains(MonoSingletonBase<ItemManage>.Instance.TryGetItemStr(item.ItemType)) || storyNames.Contains(item.ItemName))
            {
                if (item.OpenToMarketType != OpenToMarketTypeEnum.None)
                {
                    GameObject prePayObj = GameObject.Instantiate(tradePreShowItemPrefab, tradeShowGrid);
                    prePayObj.GetComponent<PrePayItem>().Item = item;

                    prePayItemList.Add(prePayObj.GetComponent<PrePayItem>());
                }
            }
        }

        //初始化筛选按钮
        List<string> sonStrs = MonoSingletonBase<ItemManage>.Instance.TryGetItemStrs();
        // Buttons come only from allowed type strings, so an item allowed just by name can show
        // under the show-all filter but has no type button of its own.
        for (int i = 0; i < sonStrs.Count; i++)
        {
            if (storyStrs.Contains(sonStrs[i]) )
            {
                GameObject tempObj = GameObject.Instantiate(MonoSingletonBase<GameManage>.Instance.itemTypeBtnPrefab, allBtnGridTrans);
                tempObj.GetComponent<ItemTypeButton>().ItemName = sonStrs[i];
                // tempObj is declared inside the loop body, so each listener captures its own
                // button.
                tempObj.GetComponent<Button>().onClick.AddListener(() => {
                    OnClickFilter(tempObj.GetComponent<Button>());
                });

            }

        }

        IsShowPanel = false;
    }

    public void SetShow()
    {

    }

    public void OnOpenPanel(Company _company, List<DealItem> _dealItems, bool _isInitiativeLookFor)
    {
        // Opening always starts with the regular-order toggle off. It also records whether the
        // offer came from OnLookForCompany, which later decides the surcharge, the DealInfo text
        // and the TradeManage notification.
        isCreateRegularOrderToggle.isOn = false;
        isInitiativeLookFor = _isInitiativeLookFor;

        dealItems = _dealItems;

        company = _company;

        IsShowPanel = true;

        companyText.text = company.CompanyName;
        companyRelationText.text = company.CompanyRelation.ToString("F1");
        companyReputationText.text = company.CompanyReputation.ToString("F1");


        if (company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
        {
            compantPurchaseText.text = company.TryGetCompanyPurchaseStr();
            detailTitleText.text = "采购单";
            // The displayed factor is relation/100*0.1 with four decimals, so a relation of 50
            // shows 0.0500. HighRelation text uses a minus, the others a plus.
            companyRelationInfoText.text = "公司关系加成:新单价=单价-单价x（" + ((_company.CompanyRelation / 100f) * 0.1).ToString("F4") + ")";
        }
        else
        {
            compantPurchaseText.text = company.TryGetCompanySupplyStr();
            detailTitleText.text = "出货单";
            companyRelationInfoText.text = "公司关系加成:新单价=单价+单价x（" + ((_company.CompanyRelation / 100f) * 0.1).ToString("F4") + ")";
        }

        currPrePayItemList.Clear();


        // Every row is zeroed and hidden. A row joins currPrePayItemList only when an offer item
        // has its name and its market direction fits: HighRelation companies skip Supply items,
        // and the others skip Purchase items. Offer entries with no row are dropped, and SetFilter
        // then shows the kept rows.
        for (int i = 0; i < prePayItemList.Count; i++)
        {
            prePayItemList[i].CurrNum = 0;
            for (int j = 0; j < dealItems.Count; j++)
            {


                if (prePayItemList[i].Item.ItemName == dealItems[j].Item)
                {
                    if (company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
                    {
                        if (prePayItemList[i].Item.OpenToMarketType == OpenToMarketTypeEnum.Supply)
                        {
                            break;
                        }
                    }else if(prePayItemList[i].Item.OpenToMarketType == OpenToMarketTypeEnum.Purchase)
                    {
                        break;
                    }

                    prePayItemList[i].DealItem = dealItems[j];
                    prePayItemList[i].TrySetCurrNum();

                    currPrePayItemList.Add(prePayItemList[i]);

                    break;
                }
            }
            SetPrePayActive(prePayItemList[i], false);
        }

        SetFilter("全部");
    }

    public void OnLookForCompany(int relationType)
    {
        // Only LowRelation searches are refused, and only in the story mode named here; the method
        // returns before creating any company.
        if (relationType == CompanyRelationTypeEnum.LowRelation&&MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName=="贸易禁令")
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("[贸易禁令]模式不允许主动自由出货，仅可接取任务出货");
            return;
        }

        Company newCompany = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomCompany(relationType);

        List<DealItem> dealItems = new List<DealItem>();

        ItemTypeEnum? lastItemType = null;
        float techRate = 1;

        // An offer entry is made for every item in itemClassList, not just allowed ones;
        // OnOpenPanel later drops those without rows.
        for (int i = 0; i < MonoSingletonBase<GameManage>.Instance.itemClassList.Count; i++)
        {
            Item item = MonoSingletonBase<GameManage>.Instance.itemClassList[i];
            DealItem dealItem = new DealItem();
            dealItem.Item = item.ItemName;


            dealItem.Num = Random.Range(500, (int)(4000 + DealMaxNum));

            if (relationType == CompanyRelationTypeEnum.HighRelation)
            {
                //新单价=单价-单价x（公司关系系数/100*0.1）

                dealItem.DealPrice = item.MarketValue - (float)((newCompany.CompanyRelation / 100) * item.MarketValue * 0.1);

            }
            else
            {
				// techRate is looked up again only when the item type differs from the previous
				// item's, so a run of same-type items shares one PatentManage call. The nullable
				// start value forces a lookup for the first LowRelation item.
				if (item.ItemType != lastItemType) {
					techRate = MonoSingletonBase<PatentManage>.Instance.GetItemPriceRate (item.ItemType);
					lastItemType = item.ItemType;
				}
                // The brand and tech rates multiply the relation-adjusted price: a base plus bonus
                // of 110 with brand 1.2 and tech 1.1 gives 145.2.
                float brandRate = MonoSingletonBase<BrandManage>.Instance.TryGetBradeItemPriceRate(item.ItemName);

                //新单价=（单价+单价x（公司关系系数/100*0.1））*品牌系数*科技系数
                dealItem.DealPrice =( item.MarketValue + (float)((newCompany.CompanyRelation / 100) * item.MarketValue * 0.1))
                    *brandRate*techRate;
            }


            dealItems.Add(dealItem);
        }

        // The generated company and offer reach the panel with the initiative flag set.
        OnOpenPanel(newCompany, dealItems, true);



    }


    public void OnClosePanel()
    {
        IsShowPanel = false;
    }

    public void SetAllChooseItem()
    {

        // Totals are rebuilt from zero over the kept rows only; rows without a DealItem are
        // skipped.
        allPrice = 0;
        allNum = 0;
        for (int i = 0; i < currPrePayItemList.Count; i++)
        {
            if (currPrePayItemList[i] != null&& currPrePayItemList[i].DealItem!=null)
            {
                allPrice += currPrePayItemList[i].DealItem.DealPrice * currPrePayItemList[i].CurrNum;
                allNum += currPrePayItemList[i].CurrNum;
            }
        }


        string s = allPrice.ToString("F0");


        // Example: 100 units at 20 plus 150 at 10 give 3500 and 250 units. For an initiated
        // HighRelation deal outside the group, the 5% fee makes 3675, and an event rate of 1.2
        // makes 4410, shown as "3500*(1+0.05)*1.2=4410". For LowRelation the fee is subtracted
        // instead.
        float addJianKongFee = 0;

        // The fee applies only to offers from OnLookForCompany, and only when the player has not
        // joined the group.
        if (isInitiativeLookFor && MonoSingletonBase<ForbesManage>.Instance.IsJoinedGroup==false)
        {
            addJianKongFee = allPrice * 0.05f;
            s += company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation ? "*(1+0.05)" : "*(1-0.05)";
        }

        if (company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
        {
            allPrice = allPrice + addJianKongFee;
        }
        else
        {
            allPrice = allPrice - addJianKongFee;

        }

        // A rate of exactly 1 leaves both the price and the formula text unchanged.
        float rateNum = MonoSingletonBase<GameEventManage>.Instance.TryGetTardeRate();

        if (rateNum != 1)
        {
            allPrice *= rateNum;
            s += "*"+rateNum;
        }

        s += "="+allPrice.ToString("F0");
        allPriceText.text = s;

        allNumText.text = allNum.ToString("F0");
    }
    /// <summary>
    /// Builds the order from every grid row with a quantity, including rows hidden by the current
    /// filter. Num is set on a copy, so the offer keeps its quantity.
    /// </summary>
    public List<DealItem> TryGetCurrDealItems()
    {

        List<DealItem> tempItems = new List<DealItem>();


        // Rows are found as children of tradeShowGrid, where Start instantiated them, not through
        // currPrePayItemList.
        foreach (Transform trans in tradeShowGrid)
        {
            if (trans.GetComponent<PrePayItem>() != null && trans.GetComponent<PrePayItem>().CurrNum>0)
            {
                DealItem dealItem = CloneHelper.DeepCopyByXmlSeri(trans.GetComponent<PrePayItem>().DealItem);
                dealItem.Num = trans.GetComponent<PrePayItem>().CurrNum;

                tempItems.Add(dealItem);
            }
        }

        return tempItems;
    }


    /// <summary>
    /// Uses allPrice and allNum as last cached by SetAllChooseItem; OnOpenPanel does not reset
    /// them. A company of neither relation type does nothing here.
    /// </summary>
    public void OnClickEnsure()
    {

        // An order passes on either quantity or value: 150 units worth 6000 pass, while 150 units
        // worth 4000 are refused.
        if (allNum >= 200 || Mathf.Abs(allPrice) > 5000)
        {
            if (company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
            {
                {



                    // A negative stay position means no lane is free, and nothing is created.
                    if (MonoSingletonBase<TransportCartManage>.Instance.TryGetStayPos() >= 0)
                    {
                        Deal newDeal = new Deal();

                        newDeal.DealCompany = company;
                        newDeal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        newDeal.DealId = newDeal.DealDate;
                        newDeal.DealItems = TryGetCurrDealItems();
                        // The total is stored negated on this path, and TryCashOut receives the
                        // whole deal. On failure the panel stays open and no order exists.
                        newDeal.DealTotalPrice = -allPrice;

                        if (isInitiativeLookFor && MonoSingletonBase<ForbesManage>.Instance.IsJoinedGroup == false)
                        {
                            newDeal.DealInfo = "主动寻找进货订单，并且未加入商盟，最终交易价格有5%的加成";
                        }
                        else if (isInitiativeLookFor && MonoSingletonBase<ForbesManage>.Instance.IsJoinedGroup == true)
                        {
                            newDeal.DealInfo = "主动寻找进货订单，加入了商盟，免除5%加成费用";
                        }
                        else
                        {
                            newDeal.DealInfo = "由贸易机会生成的进货订单";
                        }
                        newDeal.DealType = 1;


                        bool isCashOk = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(newDeal);
                        if (isCashOk)
                        {
                            print("交易成功");

                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("进货订单生成成功，运输车已派出！");
                            OrderShowItem orderItem = MonoSingletonBase<TradeManage>.Instance.CreateOrder(newDeal);
                            // The order is marked finished at once, and the cart is sent with mode
                            // 1.
                            orderItem.OrderStatus = OrderShowItem.orderStatusEnum.Finish;
                            MonoSingletonBase<TransportCartManage>.Instance.CreateTransportCart(orderItem,1);

                            // Only offers that did not come from OnLookForCompany are reported
                            // back to TradeManage as confirmed.
                            if (isInitiativeLookFor == false)
                            {
                                MonoSingletonBase<TradeManage>.Instance.OnCurrAppointOrderEnsure();
                            }
                            IsShowPanel = false;

                            // A regular order needs the toggle on and a non-empty interval; each
                            // effect entry carries only the item name.
                            if (isCreateRegularOrderToggle.isOn&& regularOrderIntervalInput.text!=string.Empty)
                            {
                                int day = BaseTools.GetIntConvert(regularOrderIntervalInput.text, 2);

                                List<RegularOrdersShowItem.RegularEffect> tempInfos = new List<RegularOrdersShowItem.RegularEffect>();

                                for (int i = 0; i < newDeal.DealItems.Count; i++)
                                {
                                    RegularOrdersShowItem.RegularEffect tempInfo = new RegularOrdersShowItem.RegularEffect();
                                    tempInfo.itemName = newDeal.DealItems[i].Item;

                                    tempInfos.Add(tempInfo);
                                }

                                MonoSingletonBase<TradeManage>.Instance.TryAddRegularOrderItem(company.CompanyRelationType,
                                    newDeal.DealItems, day, 0,0,0, tempInfos);
                            }
                        }
                        else
                        {
                            print("资金不足");
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("由于资金不足进货订单生成失败！");
                        }

                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("已有运输车占据车道 请等待车道空余");
                    }
                }
            }
            else if (company.CompanyRelationType == CompanyRelationTypeEnum.LowRelation)
            {
                // This path creates the order without any cash check, stores the total unnegated
                // and leaves the order status as CreateOrder set it.
                if (MonoSingletonBase<TransportCartManage>.Instance.TryGetStayPos() >= 0)
                {
                    Deal newDeal = new Deal();
                    newDeal.DealCompany = company;
                    newDeal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                    newDeal.DealId = newDeal.DealDate;
                    newDeal.DealItems = TryGetCurrDealItems();
                    newDeal.DealTotalPrice = allPrice;

                    if (isInitiativeLookFor && MonoSingletonBase<ForbesManage>.Instance.IsJoinedGroup == false)
                    {
                        newDeal.DealInfo = "主动寻找出货订单，并且未加入商盟，最终交易价格有5%的加成";
                    }
                    else if (isInitiativeLookFor && MonoSingletonBase<ForbesManage>.Instance.IsJoinedGroup == true)
                    {
                        newDeal.DealInfo = "主动寻找出货订单，加入了商盟，免除5%加成费用";
                    }
                    else
                    {
                        newDeal.DealInfo = "由贸易机会生成的出货订单";
                    }
                    newDeal.DealType = 1;

                    OrderShowItem orderItem = MonoSingletonBase<TradeManage>.Instance.CreateOrder(newDeal);

                    print("订单生成成功");
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("出货订单生成成功，运输车已派出！请完成订单并装载");
                    // Cart mode 2 is used here, against mode 1 on the HighRelation path.
                    MonoSingletonBase<TransportCartManage>.Instance.CreateTransportCart(orderItem, 2);

                    if (isInitiativeLookFor == false)
                    {
                        MonoSingletonBase<TradeManage>.Instance.OnCurrAppointOrderEnsure();
                    }

                    IsShowPanel = false;


                    if (isCreateRegularOrderToggle.isOn && regularOrderIntervalInput.text != string.Empty)
                    {
                        // In the story mode named here only the regular order is refused; the deal
                        // above has already been created and the panel hidden.
                        if (MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName == "贸易禁令")
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【贸易禁令】模式不允许生成出货定期贸易");
                        }
                        else
                        {
                            int day = BaseTools.GetIntConvert(regularOrderIntervalInput.text, 2);

                            List<RegularOrdersShowItem.RegularEffect> tempInfos = new List<RegularOrdersShowItem.RegularEffect>();

                            for (int i = 0; i < newDeal.DealItems.Count; i++)
                            {
                                RegularOrdersShowItem.RegularEffect tempInfo = new RegularOrdersShowItem.RegularEffect();
                                tempInfo.itemName = newDeal.DealItems[i].Item;

                                tempInfos.Add(tempInfo);
                            }

                            MonoSingletonBase<TradeManage>.Instance.TryAddRegularOrderItem(company.CompanyRelationType,
                                newDeal.DealItems, day,0,0,0, tempInfos);
                        }
                    }
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("已有运输车占据车道 请等待车道空余");
                }
            }
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("单笔交易数量不能少于200");
        }
    }

    /// <summary>
    /// Empty text, or text that GetIntConvert turns into 0, becomes "1"; other values, negatives
    /// included, are left as typed.
    /// </summary>
    public void CheckInput(InputField inputField)
    {
        if (inputField.text.Length > 0)
        {
            int newNum = BaseTools.GetIntConvert(inputField.text);

            if (newNum == 0)
            {
                inputField.text = "1";
            }

        }
        else
        {
            inputField.text = "1";
        }
    }

    /// <summary>
    /// Clamps to 0..23 and fills empty text with "0": "30" becomes "23", and "-4" becomes "0".
    /// </summary>
    public void CheckGameTimeInput(InputField inputField)
    {

        if (inputField.text.Length > 0)
        {
            int newNum = BaseTools.GetIntConvert(inputField.text);

            if (newNum > 23)
            {
                inputField.text = "23";
            }
            else if (newNum < 0)
            {
                inputField.text = "0";
            }

        }
        else
        {
            inputField.text = "0";
        }
    }

    /// <summary>
    /// Every button with an Image turns white and the clicked one turns gray. The filter key is the
    /// clicked button's child Text, so that label must be a type string TryGetItemType understands,
    /// or the show-all key.
    /// </summary>
    public void OnClickFilter(Button button)
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        foreach (Transform t in allBtnGridTrans)
        {
            if (t.GetComponent<Image>() != null)
            {
                t.GetComponent<Image>().color = Color.white;
            }
        }
        button.GetComponent<Image>().color = Color.gray;


        SetFilter(button.GetComponentInChildren<Text>().text);
    }

    /// <summary>
    /// Only rows kept by OnOpenPanel are shown or hidden; rows outside currPrePayItemList stay
    /// hidden whatever the filter.
    /// </summary>
    public void SetFilter(string filterStr)
    {
        if (filterStr == "全部")
        {
            //遍历显示
            for (int i = 0; i < currPrePayItemList.Count; i++)
            {
                SetPrePayActive(currPrePayItemList[i], true);
            }
        }
        else
        {

            ItemTypeEnum itemType = MonoSingletonBase<ItemManage>.Instance.TryGetItemType(filterStr);

            //遍历显示
            for (int i = 0; i < currPrePayItemList.Count; i++)
            {

                if (currPrePayItemList[i].Item.ItemType == itemType)
                {
                    SetPrePayActive(currPrePayItemList[i], true);
                }
                else
                {
                    SetPrePayActive(currPrePayItemList[i], false);
                }
            }
        }

    }

    private void SetPrePayActive(PrePayItem prePayItem, bool isActive)
    {
        // The null check also skips rows whose object has been destroyed, since Unity's == treats
        // those as null.
        if (prePayItem != null)
        {
            prePayItem.gameObject.SetActive(isActive);
        }
    }



    /// <summary>
    /// The offer last passed to OnOpenPanel; kept rows point at its entries through DealItem.
    /// </summary>
    private List<DealItem> dealItems = new List<DealItem>();

    /// <summary>
    /// True when the panel was opened through OnLookForCompany. It drives the 5% fee, the DealInfo
    /// text and whether TradeManage hears of the confirmation.
    /// </summary>
    private bool isInitiativeLookFor;

}
