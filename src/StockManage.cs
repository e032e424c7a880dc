/*
 * Keeps the list of tradable stock items shown in a UI grid, and handles buying, selling, price
 * charts and trade logging for the one item currently selected. Awake collects StockItem
 * components already under stockItemGridTrans. CreateNewStockItem and TryAddStockItem later add
 * items or overwrite existing ones, matching them by CompanyName. Selecting an item through
 * OnShowPriceDetailShow stores it in a private field that the chart, info, trade and input methods
 * all read, so most of their work is skipped until that call has happened. A trade asks for
 * confirmation in a MessageBox, moves cash through PropertyManage and, on success, appends a
 * StockRecord; each game day change recomputes the value of held shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于管理股票
/// </summary>
public class StockManage : MonoSingletonBase<StockManage>
{
    /// <summary>
    /// Must carry a CanvasGroup, because IsShowPanel fetches it with GetComponent on every set.
    /// </summary>
    public GameObject stockPanel;
    /// <summary>
    /// 股票价格显示预设体 通过滑动显示不同时间的价格走势
    /// </summary>
    public GameObject stockPriceShowItemPrefab;
    /// <summary>
    /// 股票价格显示展板  通过滑动显示不同时间的价格走势
    /// </summary>
    public Transform stockPriceShowGridTrans;
    /// <summary>
    /// 股票显示预设体
    /// </summary>
    public GameObject stockItemPrefab;
    /// <summary>
    /// 股票显示展板
    /// </summary>
    public Transform stockItemGridTrans;
    /// <summary>
    /// 股票信息文本(当前选中的股票)
    /// </summary>
    public Text stockItemInfoText;
    /// <summary>
    /// 购入股票或卖出股票的操作数目
    /// </summary>
    public InputField tradeNumInput;
    /// <summary>
    /// 购入股票或卖出股票后显示的金额信息
    /// </summary>
    public Text infoText;

    /// <summary>
    /// Shows the summed market value of held shares, rewritten by RefreshStockPrice on each game
    /// day change.
    /// </summary>
    public Text showAllCashText;

    /// <summary>
    /// 是否显示面板
    /// </summary>
    bool isShowPanel = false;
    /// <summary>
    /// 是否显示面板
    /// </summary>
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }

        // Hiding goes through the CanvasGroup rather than deactivating the object, so the panel
        // and its grids stay active while invisible; blocksRaycasts false stops the hidden panel
        // from catching pointer input.
        set
        {
            isShowPanel = value;
            if (IsShowPanel)
            {
                stockPanel.GetComponent<CanvasGroup>().alpha = 1;
                stockPanel.GetComponent<CanvasGroup>().interactable = true;
                stockPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                stockPanel.GetComponent<CanvasGroup>().alpha = 0;
                stockPanel.GetComponent<CanvasGroup>().interactable = false;
                stockPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// 股票组集合
    /// </summary>
    List<StockItem> stockItemList = new List<StockItem>();
    /// <summary>
    /// 股票组集合
    /// </summary>
    public List<StockItem> StockItemList
    {
        get
        {
            return stockItemList;
        }

        // CreateNewStockItem, TryAddStockItem, SetStockItemPriceChange and RefreshStockPrice all
        // work on whatever list is assigned here.
        set
        {
            stockItemList = value;
        }
    }

    /// <summary>
    /// 存储股票操作的记录
    /// </summary>
    [System.Serializable]
    public class StockRecord
    {
        /// <summary>
        /// 股票名称
        /// </summary>
        public string stockName;
        /// <summary>
        /// 操作时间
        /// </summary>
        public float operateDate = 0;
        /// <summary>
        /// 操作类型 1 购入 2 卖出
        /// </summary>
        public int operateType = 1;
        /// <summary>
        /// 操作的价格
        /// </summary>
        public float operatePrice;
        /// <summary>
        /// 操作的数目
        /// </summary>
        public float operateNum = 0;
    }

    /// <summary>
    /// 股票记录集合
    /// </summary>
    List<StockRecord> stockRecordList = new List<StockRecord>();
    /// <summary>
    /// 股票记录集合
    /// </summary>
    public List<StockRecord> StockRecordList
    {
        get
        {
            return stockRecordList;
        }

        // The type 9 chart view filters whatever list is assigned here by stockName.
        set
        {
            stockRecordList = value;
        }
    }

    /// <summary>
    /// Only direct children of stockItemGridTrans that carry a StockItem are collected, which is
    /// how items placed in the scene become findable by company name.
    /// </summary>
    void Awake()
    {
        foreach (Transform child in stockItemGridTrans)
        {
            if (child.GetComponent<StockItem>() != null)
            {
                StockItemList.Add(child.GetComponent<StockItem>());
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The panel starts hidden, and the subscription makes every game day change recalculate
        // the held-share total.
        IsShowPanel = false;
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
    }

    /// <summary>
    /// The day number and date string are not used; only the refresh matters.
    /// </summary>
    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        RefreshStockPrice();
    }

    /// <summary>
    /// 打开或关闭面板
    /// </summary>
    public void OnClickOpenPanel()
    {
        IsShowPanel = !IsShowPanel;
    }

    /// <summary>
    /// 股票详细价格图表的类型选择
    /// </summary>
    /// <param name="type">类型 0小时 1 天</param>
    public void OnClickPriceDetrailShowType(int type)
    {
        // Each branch clears the grid, builds one bar per entry and then refreshes the info text.
        // Type 0 shows hourly open/close pairs, type 1 daily pairs and type 9 this stock's trade
        // records; any other value leaves the grid as it is. MaxCash is twice the current price,
        // so with a price of 10 an entry closing at 15 fills 15/20 = 0.75.
        if (type == 0)
        {
            // Destroy takes effect later, so old children still exist while the new ones are
            // added. Each new StockPriceShowItem reads its values in its own Start, which is why
            // the fields can be set right after Instantiate.
            RemoveAllPriceShowItem();
            if (stockItem != null && stockItem.StockHourChangeList.Count > 0)
            {
                for (int i = 0; i < stockItem.StockHourChangeList.Count; i++)
                {
                    StockPriceShowItem stockPriceShowItem = Instantiate(stockPriceShowItemPrefab, stockPriceShowGridTrans).GetComponent<StockPriceShowItem>();
                    stockPriceShowItem.StockShowInfo = stockItem.StockHourChangeList[i].day + "时";
                    stockPriceShowItem.OpenStockCash = stockItem.StockHourChangeList[i].openStockPrice;
                    stockPriceShowItem.CloseStockCash = stockItem.StockHourChangeList[i].closeStockPrice;
                    stockPriceShowItem.MaxCash = stockItem.CurrStockPrice * 2;
                }
            }
            SetShow();
        }
        //按天显示
        else if (type == 1)
        {
            RemoveAllPriceShowItem();
            if (stockItem != null && stockItem.StockDayChangeList.Count > 0)
            {
                print("day变化" + stockItem.StockDayChangeList.Count);
                for (int i = 0; i < stockItem.StockDayChangeList.Count; i++)
                {
                    StockPriceShowItem stockPriceShowItem = Instantiate(stockPriceShowItemPrefab, stockPriceShowGridTrans).GetComponent<StockPriceShowItem>();
                    stockPriceShowItem.StockShowInfo = stockItem.StockDayChangeList[i].day + "日";
                    stockPriceShowItem.OpenStockCash = stockItem.StockDayChangeList[i].openStockPrice;
                    stockPriceShowItem.CloseStockCash = stockItem.StockDayChangeList[i].closeStockPrice;
                    stockPriceShowItem.MaxCash = stockItem.CurrStockPrice * 2;
                }
            }
            SetShow();
        }
        else if (type == 9)
        {
            RemoveAllPriceShowItem();
            if (stockItem != null)
            {
                // Records are matched by company name and shown in the order they were appended,
                // buys and sells mixed.
                List<StockRecord> thisStockReCord = stockRecordList.FindAll(x => x.stockName == stockItem.CompanyName);
                print("day变化" + stockItem.StockDayChangeList.Count);
                for (int i = 0; i < thisStockReCord.Count; i++)
                {
                    StockPriceShowItem stockPriceShowItem = Instantiate(stockPriceShowItemPrefab, stockPriceShowGridTrans).GetComponent<StockPriceShowItem>();
                    // operateDate holds GameTimeManage's total day count and is printed with no
                    // decimals.
                    stockPriceShowItem.StockShowInfo = thisStockReCord[i].operateDate.ToString("F0") + "日 ";
                    stockPriceShowItem.StockAdditionInfo = (thisStockReCord[i].operateType == 1 ? "购入" : "卖出") + thisStockReCord[i].operateNum.ToString("F0") + "股";
                    stockPriceShowItem.OpenStockCash = thisStockReCord[i].operatePrice;
                    // A negative close makes StockPriceShowItem skip the close bar, and the set
                    // StockAdditionInfo makes it color the bar by buy or sell.
                    stockPriceShowItem.CloseStockCash = -1;
                    stockPriceShowItem.MaxCash = stockItem.CurrStockPrice * 2;
                }
            }
            SetShow();
        }
    }

    /// <summary>
    /// 移除所有价格的展示项
    /// </summary>
    private void RemoveAllPriceShowItem()
    {
        // Destroying while iterating the Transform works because the children are removed only
        // after the loop, not during it.
        foreach (Transform child in stockPriceShowGridTrans)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 移除所有股票显示项
    /// </summary>
    private void RemoveAllStockItem()
    {
        // Only the grid objects are destroyed; StockItemList is not cleared here.
        foreach (Transform child in stockItemGridTrans)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 创建我的公司股票
    /// </summary>
    /// <param name="totalNum">发行的股票总数</param>
    /// <param name="stockPrice">股票价格</param>
    public void CreateNewStockItem(float totalNum, float stockPrice)
    {
        // The player's own company is found by its fixed CompanyName. A first call creates its
        // grid item with no shares held and all prices at stockPrice; later calls merge the new
        // issue into the existing item.
        StockItem stockItem = StockItemList.Find(x => x.CompanyName == "我的公司");
        if (stockItem == null)
        {
            StockItem myCompanyStockItem = Instantiate(stockItemPrefab, stockItemGridTrans).GetComponent<StockItem>();
            myCompanyStockItem.CurrHaveLockNum = 0;
            myCompanyStockItem.CurrHaveNum = 0;
            myCompanyStockItem.CurrStockPrice = stockPrice;
            myCompanyStockItem.OpenStockPrice = stockPrice;
            myCompanyStockItem.TotalNum = totalNum;
            myCompanyStockItem.StockDayChangeList = new List<StockChange>();
            myCompanyStockItem.StockHourChangeList = new List<StockChange>();
            myCompanyStockItem.StockStatus = 0;
            myCompanyStockItem.AveragePrice = stockPrice;
            myCompanyStockItem.CompanyName = "我的公司";
            StockItemList.Add(myCompanyStockItem);
            // Fields are filled before SetShow so the item draws with these values.
            myCompanyStockItem.SetShow();
        }
        else
        {
            //更改当前股票
            stockItem.CurrStockPrice = (stockPrice * totalNum + stockItem.CurrStockPrice * stockItem.TotalNum) / (stockItem.TotalNum + totalNum);
            // TotalNum must rise only after the price above is computed, because that weighted
            // average uses the old count: 1000 shares at 10 plus 500 new at 16 gives (10000 +
            // 8000) / 1500 = 12.
            stockItem.TotalNum += totalNum;
        }
    }

    /// <summary>
    /// 尝试添加进入存档中的股票项
    /// </summary>
    /// <param name="saveStockItems">存档股票项</param>
    public void TryAddStockItem(List<SaveStockItem> saveStockItems)
    {
        // Each saved entry is matched by CompanyName: a match already in StockItemList is
        // overwritten in place, otherwise a new grid item is created and added, so loading twice
        // does not duplicate companies. Negative held counts are clamped to 0, while prices,
        // totals, status and change lists are taken as saved.
        for (int i = 0; i < saveStockItems.Count; i++)
        {
            StockItem stockItem = StockItemList.Find(x => x.CompanyName == saveStockItems[i].companyName);
            if (stockItem != null)
            {
                stockItem.CurrHaveLockNum = saveStockItems[i].currHaveLockNum >0 ?saveStockItems[i].currHaveLockNum :0;
                stockItem.CurrHaveNum = saveStockItems[i].currHaveNum > 0? saveStockItems[i].currHaveNum : 0;
                stockItem.CurrStockPrice = saveStockItems[i].currStockPrice;
                stockItem.OpenStockPrice = saveStockItems[i].openStockPrice;
                stockItem.StockDayChangeList = saveStockItems[i].stockDayChangeList;
                stockItem.StockHourChangeList = saveStockItems[i].stockHourChangeList;
                stockItem.StockStatus = saveStockItems[i].stockStatus;
                stockItem.AveragePrice = saveStockItems[i].averagePrice;
                stockItem.TotalNum = saveStockItems[i].totalNum;
                stockItem.SetShow();
            }
            else
            {
                // Unlike the matched branch, CompanyName is set here because the new item has none
                // of its own.
                StockItem thisStockItem = Instantiate(stockItemPrefab, stockItemGridTrans).GetComponent<StockItem>();
                thisStockItem.CurrHaveLockNum = saveStockItems[i].currHaveLockNum > 0 ? saveStockItems[i].currHaveLockNum : 0;
                thisStockItem.CurrHaveNum = saveStockItems[i].currHaveNum > 0 ? saveStockItems[i].currHaveNum : 0;
                thisStockItem.CurrStockPrice = saveStockItems[i].currStockPrice;
                thisStockItem.OpenStockPrice = saveStockItems[i].openStockPrice;
                thisStockItem.TotalNum = saveStockItems[i].totalNum;
                thisStockItem.StockDayChangeList = saveStockItems[i].stockDayChangeList;
                thisStockItem.StockHourChangeList = saveStockItems[i].stockHourChangeList;
                thisStockItem.StockStatus = saveStockItems[i].stockStatus;
                thisStockItem.AveragePrice = saveStockItems[i].averagePrice;
                thisStockItem.CompanyName = saveStockItems[i].companyName;
                StockItemList.Add(thisStockItem);
                thisStockItem.SetShow();
            }
        }
    }

    /// <summary>
    /// The selected stock; only OnShowPriceDetailShow sets it, and the chart, info, trade and input
    /// methods read it.
    /// </summary>
    private StockItem stockItem;
    /// <summary>
    /// 点击显示股票
    /// </summary>
    public void OnShowPriceDetailShow(StockItem _stockItem)
    {
        stockItem = _stockItem;
        // Selecting a stock always opens the hourly view first.
        OnClickPriceDetrailShowType(0);
    }

    /// <summary>
    /// 设置显示
    /// </summary>
    private void SetShow()
    {
        // Only the info text is updated here; the grid bars are built by
        // OnClickPriceDetrailShowType.
        if (stockItem != null)
        {
            stockItemInfoText.text = stockItem.TryGetStockItemInfoStr();
        }
    }

    /// <summary>
    /// 点击确定进入
    /// </summary>
    public void OnEnsureIn()
    {
        // A buy needs a selected stock with StockStatus 0, at least 100 shares, and no more than
        // TotalNum, which serves as the pool of shares still on offer. Cash is taken only after
        // the player confirms, and the bought shares go into CurrHaveLockNum, which the sell path
        // does not count.
        if (stockItem != null)
        {
            if (stockItem.StockStatus == 0)
            {
                //尝试获取股数的整数
                int num = BaseTools.GetIntConvert(tradeNumInput.text);
                // Text that converts to a value below 100 is turned away before any dialog opens.
                if (num >= 100)
                {
                    if (num <= stockItem.TotalNum)
                    {
                        // allPrice is fixed when the dialog opens, while the callback reads the
                        // stockItem field and its CurrStockPrice again only when the player
                        // confirms.
                        float allPrice = num * stockItem.CurrStockPrice;
                        MessageBox.Show("是否确定花费" + allPrice + "买入" + stockItem.CompanyName + "股票" + num + "股", MessageBoxType.ConfirmCancel, () =>
                          {
                              Deal deal = new Deal();
                              deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                              // The deal's id is its game date string.
                              deal.DealId = deal.DealDate;
                              // The negative total marks money leaving and goes to TryCashOut; the
                              // sell path passes a positive total to TryCashIn.
                              deal.DealTotalPrice = -allPrice;
                              deal.DealType = 2;
                              deal.DealCompany = new Company();
                              deal.DealCompany.CompanyName = "证券交易所";
                              deal.DealInfo = "买入" + stockItem.CompanyName + "股票" + num + "股"+" 每股"+stockItem.CurrStockPrice+"元";
                          bool judge = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal); //这里进行购入的判定 扣除金额看能否成功
                          if (judge)
                          {
                              // Shares move from the offered pool into the locked holding, so
                              // TotalNum and the holdings change together.
                              stockItem.CurrHaveLockNum += num;
                              stockItem.TotalNum -= num;
                              MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("成功购入" + num + "股股票 次日方可对这次交易的股票进行操作！");
                              stockItem.SetShow();
                              // The record stores the price as read at confirm time, with type 1
                              // for a buy.
                              RecoreOperate(stockItem.CompanyName, 1, stockItem.CurrStockPrice, num);
                          }
                          else
                          {
                              MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法购入股票");
                          }
                      },
                      () =>
                        {

                        });
                    }
                    else
                    {
                        MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("买入股票数目大于当前流通股数");
                    }
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("最低买入股数目100");
                }
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("无法进行交易！当前股票状态：" + stockItem.TryGetStockItemStatusStr());
            }
        }
    }

    /// <summary>
    /// 点击确定抛售
    /// </summary>
    public void OnnsureOut()
    {

        // A sell is limited only by CurrHaveNum, so locked shares cannot be sold, and there is no
        // 100-share minimum here. On success the shares return to TotalNum and a type 2 record is
        // appended.
        if (stockItem != null)
        {
            if (stockItem.StockStatus == 0)
            {
                //尝试获取股数的整数
                int num = BaseTools.GetIntConvert(tradeNumInput.text);
                if (num <= stockItem.CurrHaveNum)
                {
                    float allPrice = num * stockItem.CurrStockPrice;
                    MessageBox.Show("是否确定卖出" + stockItem.CompanyName + "股票" + num + "股 预估金额" + allPrice, MessageBoxType.ConfirmCancel, () =>
                    {
                        Deal deal = new Deal();
                        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
                        deal.DealId = deal.DealDate;
                        // A false result from TryCashIn leaves the holdings unchanged and shows a
                        // failure notice.
                        deal.DealTotalPrice = allPrice;
                        deal.DealType = 2;
                        deal.DealCompany = new Company();
                        deal.DealCompany.CompanyName = "证券交易所";
                        deal.DealInfo = "卖出" + stockItem.CompanyName + "股票" + num + "股 每股" + stockItem.CurrStockPrice + "元";
                        bool judge = MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal); //这里进行卖出的入账判定 购入金额 看能否成功
                        if (judge)
                        {
                            stockItem.CurrHaveNum -= num;
                            stockItem.TotalNum += num;
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("成功卖出" + num + "股股票!");
                            stockItem.SetShow();
                            RecoreOperate(stockItem.CompanyName, 2, stockItem.CurrStockPrice, num);
                        }
                        else
                        {
                            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("卖出时出现了一些问题！");
                        }
                    },
                     () =>
                     {

                     });
                }
                else
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("抛售股票数目大于可操作的持有股数");
                }
            }
            else
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("无法进行交易！当前股票状态：" + stockItem.TryGetStockItemStatusStr());
            }
        }

    }

    /// <summary>
    /// 记录操作
    /// </summary>
    /// <param name="stockName">股票名称</param>
    /// <param name="_operateType">操作类型 1购入 2卖出</param>
    /// <param name="_operatePrice">操作时的股价</param>
    /// <param name="operateNum">操作时的数量</param>
    public void RecoreOperate(string stockName, int _operateType, float _operatePrice, float operateNum)
    {
        // The record is stamped with GameTimeManage's TotalDay, which the type 9 view later prints
        // as the day.
        StockRecord stockRecord = new StockRecord();
        stockRecord.stockName = stockName;
        stockRecord.operateDate = MonoSingletonBase<GameTimeManage>.Instance.TotalDay;
        stockRecord.operateType = _operateType;
        stockRecord.operatePrice = _operatePrice;
        stockRecord.operateNum = operateNum;
        StockRecordList.Add(stockRecord);
    }


    /// <summary>
    /// 检查输入框的代码
    /// </summary>
    /// <param name="inputField"></param>
    public void CheckInput(InputField inputField)
    {
        // Empty text and text that converts to 0 are reset to 1. The total uses two decimals, so
        // 30 shares at 12.5 shows 375.00.
        if (inputField.text.Length > 0)
        {
            int num = BaseTools.GetIntConvert(inputField.text);
            if (num == 0)
            {
                inputField.text = "1";
            }
            if (stockItem != null)
            {
                infoText.text = "总金额:" + (num * stockItem.CurrStockPrice).ToString("F2");
            }
        }
        else
        {
            inputField.text = "1";
            if (stockItem != null)
            {
                infoText.text = "总金额:" + (1 * stockItem.CurrStockPrice).ToString("F2");
            }
        }
    }

    /// <summary>
    /// 刷新所有股票价格
    /// </summary>
    public void RefreshStockPrice()
    {
        // No price is changed here. The method sums locked plus free shares times the current
        // price over every item and shows the result without decimals: 100 locked and 200 free at
        // 3.5 gives 1050.
        float allCash = 0;
        for (int i = 0; i < StockItemList.Count; i++)
        {
            if (StockItemList[i].CurrHaveLockNum + StockItemList[i].CurrHaveNum > 0)
            {
                allCash += (StockItemList[i].CurrHaveLockNum + StockItemList[i].CurrHaveNum) * StockItemList[i].CurrStockPrice;
            }
        }
        showAllCashText.text = allCash.ToString("F0");
    }

    /// <summary>
    /// 更改当前的股票
    /// </summary>
    /// <param name="changeCompanyName">更改指定公司名称</param>
    /// <param name="changeAdjust">更改附加的价格</param>
    /// <param name="changePro">因为时间过去了多少天 概率价格*过去的天数</param>
    public void SetStockItemPriceChange(string changeCompanyName, float changeAdjust, float changePro)
    {
        // Only the first item with the given CompanyName is changed, because the loop breaks at
        // it; an unknown name changes nothing.
        for (int i = 0; i < StockItemList.Count; i++)
        {
            if (StockItemList[i].CompanyName == changeCompanyName)
            {
                StockItemList[i].ChangeStockPrice(changeAdjust, changePro);
                break;
            }
        }
    }
}
