/*
 * Runs the wealth ranking panel and the player's finance actions beside it. Rows are
 * ForbesShowItem components under forbesGridTrans, gathered once in Start and kept in
 * ForbesShowItemList. On the first game day of each month every non-player row takes a random gain
 * or loss, may go bankrupt and be reused as a new company, and the list is re-sorted by SetSort,
 * which also sets the player's rank. That rank gates joining the group, while the donation, bank
 * and listing buttons build Deal records, pass them to PropertyManage and refresh the panel texts
 * through OnOpenPanel after success. Saved games restore the rows through ReSetForbesShowItem.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ForbesManage : MonoSingletonBase<ForbesManage>
{
    /// <summary>
    /// Prefab instantiated under forbesGridTrans when a save holds more rows than the grid
    /// currently has.
    /// </summary>
    public GameObject forbesItemPrefab;
    /// <summary>
    /// Parent of the ranking rows; the order of its children is the displayed order, which SetSort
    /// rewrites on every sort.
    /// </summary>
    public Transform forbesGridTrans;
    /// <summary>
    /// The player's own row; SetMyProperty and ReSetForbesShowItem assign it, and SetSort reads its
    /// AllProperty when the rank is 11 or worse.
    /// </summary>
    public GameObject myForbesItemObj;

    public Button joinBtn;//商盟
    public InputField DonationInput;
    public Text joinInfoText;//加入商盟文字
    public Text forbesNOText;//排行榜文字
    public Text fameText;//名望值

    public InputField BankInput;//银行存款输入
    public Text bankBalanceText;//银行余额
    public InputField beListInput;//上市的增发
    public Text beListText;//上市

    private bool isJoinedGroup = false;

    /// <summary>
    /// Starts at 9999, which is 11 or more, so joining the group is refused until SetSort assigns a
    /// real rank.
    /// </summary>
    private int forbesNO = 9999;

    public int ForbesNO
    {
        get { return forbesNO; }
        set
        {
            // Any assigned rank of 11 or worse clears group membership through IsJoinedGroup, so
            // dropping out of the top ten leaves the group; a rank under 11 leaves membership as
            // it is, whichever branch is taken.
            if (value < ForbesNO && value < 11)//加入商盟不先
            {
                //不变
            }
            else if (value >= 11)
            {
                IsJoinedGroup = false;
            }
            forbesNO = value;
            forbesNOText.text = "第" + forbesNO + "名";
        }
    }

    /// <summary>
    /// Writing the flag also rewrites joinInfoText, so the label follows every change made through
    /// this property.
    /// </summary>
    public bool IsJoinedGroup
    {
        get { return isJoinedGroup; }
        set
        {
            isJoinedGroup = value;
            if (IsJoinedGroup)
            {
                joinInfoText.text = "已经加入商盟";
            }
            else
            {
                joinInfoText.text = "暂未加入商盟";
            }
        }
    }

    public List<ForbesShowItem> ForbesShowItemList { get => forbesShowItemList; set => forbesShowItemList = value; }

    /// <summary>
    /// The setter relabels the listing button; OnClickBeList sets it after a successful listing.
    /// </summary>
    public bool IsBeListed { get => isBeListed; set {
            isBeListed = value;
            beListText.text = IsBeListed?"已上市":"上市";
        } }

    /// <summary>
    /// Rows in ranking order after each SetSort, richest first; SetSort replaces this list instance
    /// with a newly sorted one each time.
    /// </summary>
    List<ForbesShowItem> forbesShowItemList = new List<ForbesShowItem>();

    private void Start()
    {
        // Subscribes the monthly simulation to the game clock; the handler acts only when the day
        // string is "01".
        GameTimeManage.Instance.OnGameDayChange += Instance_OnGameDayChange; ;

        //排行
        foreach (Transform trans in forbesGridTrans)
        {
            // Rows are collected in their current child order, so the grid must already hold its
            // rows when Start runs; SetSort then reorders them.
            ForbesShowItemList.Add(trans.GetComponent<ForbesShowItem>());
        }
        SetSort();
    }

    /// <summary>
    /// 游戏日变动
    /// </summary>
    /// <param name="day"></param>
    /// <param name="dayStr"></param>
    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        // Only the first day of a month runs the simulation; every other day returns without
        // change.
        if (dayStr == "01")
        {
            for (int i = 0; i < ForbesShowItemList.Count; i++)
            {
                // The player's row is skipped here; its property comes in through SetMyProperty or
                // a loaded save instead.
                if (!ForbesShowItemList[i].IsMyself)
                {
                    float property = ForbesShowItemList[i].AllProperty;
                    //公司加成波动
                    float multiple =Random.Range(1,1.1f);
                    if (ForbesShowItemList[i].IsDecisioned)
                    {//影响增加
                        multiple += Random.Range(0.05f, 0.1f);
                    }
                    //正向盈利
                    float changeType = -1;
                    if (ForbesShowItemList[i].IsAddInvestment)
                    {//追加投资
                        changeType = -0.6f;
                    }
                    // randomVal is drawn from [changeType, 1) and a non-negative draw is a gain:
                    // with -1 that is about half the time, with -0.6 after an added investment it
                    // is 1/1.6, about 62.5%.
                    float randomVal = Random.Range(changeType, 1f);
                    if (randomVal>=0)
                    {//盈利
                        property *= multiple;
                    }
                    else
                    {//亏损
                        // A loss divides by the same factor, so a row at 2,000,000 with factor
                        // 1.05 goes to 2,100,000 on a gain or about 1,904,762 on a loss.
                        property /= multiple;
                    }

                    ForbesShowItemList[i].AllProperty = property;//改变属性

                    // Under 1,000,000 the company is treated as bankrupt and its row is reused for
                    // a newly generated company.
                    if (property < 1000000)
                    {//破产
                        if (ForbesShowItemList[i].IsPurchased)
                        {
                            PropertyManage.Instance.RemoveInvestment(ForbesShowItemList[i].CompanyName);
                            MessageBox.Show("您投资的【" + ForbesShowItemList[i].CompanyName + "】因资产周转不灵，已经破产..投资收益这月起不会产生", MessageBoxType.Confirm, () => { }, () => { });
                        }
                        // IsPurchased is cleared before AllProperty is written so the price label
                        // is rebuilt without the purchased tag.
                        ForbesShowItemList[i].IsPurchased = false;
                        // The int overload of Random.Range excludes its upper bound, so the new
                        // property is 2,000,000 to 19,900,000 in steps of 100,000.
                        ForbesShowItemList[i].AllProperty = Random.Range(20, 200) * 100000;
                        ForbesShowItemList[i].CompanyName = BaseTools.CreateRandomStr(2) + "股份";
                    }
                    else
                    {//正常运转
                        //投资股东返还20%
                        if (ForbesShowItemList[i].IsPurchased)
                        {
                            // For a held company the monthly return is reset to 20% of its new
                            // property, e.g. 5,000,000 gives 1,000,000.
                            PropertyManage.Instance.ReSetInvestmentReturn(ForbesShowItemList[i].CompanyName, ForbesShowItemList[i].AllProperty * 0.2f);
                        }
                    }

                    // Flags are cleared only after this month's roll has used them, so a decision
                    // or added investment affects exactly one roll.
                    ForbesShowItemList[i].IsDecisioned = false;//重置决策
                    ForbesShowItemList[i].IsAddInvestment = false;//重置追加决策

                    //股市波动
                    try
                    {
                        // After a bankruptcy this passes the newly generated name, not the old
                        // one. Exceptions are caught and printed so a failure for one row does not
                        // stop the loop for the rest.
                        StockManage.Instance.SetStockItemPriceChange(ForbesShowItemList[i].CompanyName, randomVal, multiple);
                    }
                    catch (System.Exception e)
                    {
                        print("Error-" + e.ToString());
                    }
                }
            }
            // Re-sorts once after all rows have changed, which also updates the player's rank.
            SetSort();
        }
    }

    /// <summary>
    /// 设置排序
    /// </summary>
    private void SetSort()
    {
        // Sorts rows richest first, reorders the grid children to match, scales every bar against
        // the leader and finds the player's 1-based rank. Rows with equal property keep their
        // previous relative order because OrderByDescending is a stable sort.
        ForbesShowItemList = ForbesShowItemList.OrderByDescending(x => x.AllProperty).ToList();
        for (int i = 0; i < ForbesShowItemList.Count; i++)
        {
            ForbesShowItemList[i].transform.SetSiblingIndex(i);
            // MaxProperty is the top row's property, so the leader's bar is full and the others
            // are proportional to it.
            ForbesShowItemList[i].MaxProperty = ForbesShowItemList[0].AllProperty;
            ForbesShowItemList[i].SetShow();
            if (ForbesShowItemList[i].IsMyself)
            {
                // Each assignment goes through the ForbesNO setter, so a rank of 11 or worse
                // leaves the group immediately.
                ForbesNO = i + 1;
            }
        }
        // Outside the top ten the shown rank is built from the gap to the second-to-last row in
        // thousands, plus 10. E.g. that row at 5,000,000 and the player at 3,000,000 give 5000 -
        // 3000 + 10 = 2010.
        if (ForbesNO >= 11 && ForbesShowItemList.Count > 2)
        {
            float property = ForbesShowItemList[ForbesShowItemList.Count - 2].AllProperty;
            ForbesNO = ((int)(property / 1000)) - ((int)(myForbesItemObj.GetComponent<ForbesShowItem>().AllProperty / 1000)) + 10;
        }
        // If the player is far enough ahead of that row for the result to be zero or less, the
        // rank is pinned to 12, which still counts as outside the top ten.
        if (ForbesNO <= 0)
        {
            ForbesNO = 12;
        }
    }

    /// <summary>
    /// 设置排序
    /// </summary>
    private void SetSortOld()
    {
        // Finds the largest property over all grid children, refreshes every row against it and
        // moves only the player's row: at the first row where the player is richer but placed
        // lower, or poorer but placed higher, it takes that row's index and the rank becomes index
        // + 1.
        float max = 0;
        foreach (Transform trans in forbesGridTrans)
        {
            if (trans.GetComponent<ForbesShowItem>().AllProperty > max)
            {
                max = trans.GetComponent<ForbesShowItem>().AllProperty;
            }
        }

        int index = 0;
        bool isSet = false;
        myForbesItemObj.GetComponent<ForbesShowItem>().MaxProperty = max;
        foreach (Transform trans in forbesGridTrans)
        {
            trans.GetComponent<ForbesShowItem>().MaxProperty = max;
            trans.GetComponent<ForbesShowItem>().SetShow();
            if (!isSet && myForbesItemObj.GetComponent<ForbesShowItem>().AllProperty > trans.GetComponent<ForbesShowItem>().AllProperty && myForbesItemObj.transform.GetSiblingIndex() > trans.transform.GetSiblingIndex())
            {
                isSet = true;
                ForbesNO = index + 1;
                myForbesItemObj.transform.SetSiblingIndex(index);
                print("设置了我的排名" + ForbesNO);
            }
            if (!isSet && myForbesItemObj.GetComponent<ForbesShowItem>().AllProperty < trans.GetComponent<ForbesShowItem>().AllProperty&&myForbesItemObj.transform.GetSiblingIndex()<trans.transform.GetSiblingIndex())
            {
                isSet = true;
                ForbesNO = index + 1;
                myForbesItemObj.transform.SetSiblingIndex(index);
                print("设置了我的排名" + ForbesNO);
            }
            // Reaching the player's own row stops any further move.
            if (myForbesItemObj == trans.gameObject)
            {
                isSet = true;
            }
            index++;
        }

        if (ForbesNO >= 11)
        {
            // Outside the top ten the rank becomes 1500 minus the player's property in thousands,
            // plus 10; e.g. 500,000 gives 1500 - 500 + 10 = 1010.
            ForbesNO = 1500 - ((int)(myForbesItemObj.GetComponent<ForbesShowItem>().AllProperty / 1000))+10;
        }
    }

    public void SetMyProperty(float myProperty)
    {
        // Finds the row flagged IsMyself, records it as myForbesItemObj, writes the new property
        // and re-sorts; with no such row nothing changes.
        for (int i = 0; i < ForbesShowItemList.Count; i++)
        {
            if (ForbesShowItemList[i].IsMyself)
            {
                myForbesItemObj = ForbesShowItemList[i].gameObject;
                myForbesItemObj.GetComponent<ForbesShowItem>().AllProperty = myProperty;
                myForbesItemObj.GetComponent<ForbesShowItem>().SetShow();
                SetSort();
                break;
            }
        }
    }

    /// <summary>
    /// 加入商盟
    /// </summary>
    public void OnClickJoinGroup()
    {
        if (!IsJoinedGroup)
        {
            // Only a top-ten rank may join, and membership is set only in the confirm dialog's yes
            // callback.
            if (ForbesNO < 11)
            {
                MessageBox.Show("是否确认加入商盟？", MessageBoxType.ConfirmCancel, () =>
                {
                    IsJoinedGroup = true;
                    SystemNotice.Instance.ShowSystemNotice("加入商盟成功！盟会间互惠互利 共同发展！");
                }, () =>
                {
                    //no
                });
            }
            else
            {
                SystemNotice.Instance.ShowSystemNotice("您还未跻身排行榜前十，暂无法加入商盟");
            }
        }
        else
        {
            SystemNotice.Instance.ShowSystemNotice("您已经加入了商盟，无需重复操作！");
        }
    }

    /// <summary>
    /// 捐款
    /// </summary>
    public void OnClickDonation()
    {
        //获取输入的值
        int value = BaseTools.GetIntConvert(DonationInput.text);
        // Integer division: 250,000 gives fame 2 and a donation of 200,000, leaving the remainder
        // untouched; anything under 100,000 gives 0 and the minimum-amount notice.
        int fame = value / 100000;
        if (fame > 0)
        {
            MessageBox.Show("人间有真情 人间有真爱，是否确认捐款" + fame * 100000 + "？可以获得名望值：" + fame, MessageBoxType.ConfirmCancel, () =>
            {
                // The Deal records a cash-out, hence the negative total; its date string also
                // serves as its id.
                Deal deal = new Deal();
                deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -fame * 100000;
                deal.DealType = 2;//捐赠行为
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName =BaseTools.CreateRandomStr(2)+"红十字会";
                // Fame is added and the panel refreshed only when TryCashOut reports that the
                // payment went through.
                bool result = PropertyManage.Instance.TryCashOut(deal);
                if (result)
                {
                    PropertyManage.Instance.TryFameIn(fame);
                    SystemNotice.Instance.ShowSystemNotice("人间有真情 人间有真爱!感谢你的爱心 名望+" + fame);
                    OnOpenPanel();
                }
                else
                {//资金不足
                    SystemNotice.Instance.ShowSystemNotice("虽然资金不足！但还是要感谢你的爱心");
                }
            }, () =>
            {
                //no
            });
        }
        else
        {
            SystemNotice.Instance.ShowSystemNotice("最低捐款10万！");
        }
    }

    /// <summary>
    /// 输入框检测
    /// </summary>
    /// <param name="inputField"></param>
    public void CheckInput(InputField inputField)
    {
        // Clamps the field's text in place to the range 0 to 10,000,000,000; an empty field
        // becomes "0" and text within range is left as typed.
        if (inputField.text.Length > 0)
        {
            float value = BaseTools.GetFloatConvert(inputField.text);
            if (value > 10000000000)
            {
                inputField.text = "10000000000";
            }
            if (value <= 0)
            {
                inputField.text = "0";
            }
            return;
        }
        else
        {
            inputField.text = "0";
        }
    }

    /// <summary>
    /// 重设顶尖富豪的购买状态
    /// </summary>
    /// <param name="investments"></param>
    public void ResetForbesItemPurchased(List<Investment> investments)
    {
        // A row counts as purchased when any investment has exactly its company name; rows without
        // the component and the row named "我" are skipped.
        foreach (Transform trans in forbesGridTrans)
        {
            ForbesShowItem _forbesShowItem = trans.GetComponent<ForbesShowItem>();
            if (_forbesShowItem != null && _forbesShowItem.CompanyName != "我")
            {
                Investment investment = investments.Find(x => x.investmentName == _forbesShowItem.CompanyName);
                if (investment != null)
                {
                    _forbesShowItem.IsPurchased = true;
                }
                else
                {
                    _forbesShowItem.IsPurchased = false;
                }
            }
        }
    }

    /// <summary>
    /// 银行存款
    /// </summary>
    public void OnClickBankIn()
    {
        //获取输入的值
        int bankInValue =BaseTools.GetIntConvert(BankInput.text);
        // A zero or negative amount does nothing.
        if (bankInValue> 0)
        {
            // The daily figure in the prompt is 0.1% of the deposit, e.g. 1,000,000 shows 1000;
            // here it is only displayed.
            MessageBox.Show("是否确认存入银行"+ bankInValue +"？日收益："+ bankInValue*0.001, MessageBoxType.ConfirmCancel, () =>
            {
                Deal deal = new Deal();
                deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                deal.DealId = deal.DealDate;
                deal.DealTotalPrice = -bankInValue;
                deal.DealType = 2;//金融行为
                deal.DealCompany = new Company();
                deal.DealCompany.CompanyName = "银行";
                deal.DealInfo = "存入银行";
                // Cash is taken first and BankBalance grows only if that succeeded, so a failed
                // payment leaves both unchanged.
                bool result = PropertyManage.Instance.TryCashOut(deal);
                if (result)
                {
                    PropertyManage.Instance.BankBalance += bankInValue;
                    SystemNotice.Instance.ShowSystemNotice("存入银行成功");
                    OnOpenPanel();
                }
                else
                {//资金不足
                    SystemNotice.Instance.ShowSystemNotice("资金不足");
                }
            }, () =>
            {
                //no
            });
        }
        else
        {
            
        }
    }

    /// <summary>
    /// 银行取款
    /// </summary>
    public void OnClickBankOut()
    {
        //获取输入的值
        int bankOutValue = BaseTools.GetIntConvert(BankInput.text);
        if (bankOutValue > 0)
        {
            MessageBox.Show("是否确认从银行取出"+ bankOutValue.ToString("F0")+"?", MessageBoxType.ConfirmCancel, () =>
            {
                // The balance is checked when the player confirms, not when the dialog opens.
                if (PropertyManage.Instance.BankBalance >= bankOutValue)
                {
                    Deal deal = new Deal();
                    deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = bankOutValue;
                    deal.DealType = 2;//金融行为
                    deal.DealCompany = new Company();
                    deal.DealCompany.CompanyName = "银行";
                    deal.DealInfo = "银行取款";
                    // BankBalance drops only if TryCashIn succeeds; a failed cash-in shows no
                    // notice.
                    bool result = PropertyManage.Instance.TryCashIn(deal);
                    if (result)
                    {
                        PropertyManage.Instance.BankBalance -= bankOutValue;
                        SystemNotice.Instance.ShowSystemNotice("取款成功");
                        OnOpenPanel();
                    }
                }
                else
                {//资金不足
                    SystemNotice.Instance.ShowSystemNotice("银行余额不足！");
                }
            }, () =>
            {
                //no
            });
        }
        else
        {
            
        }
    }

    /// <summary>
    /// 打开界面显示
    /// </summary>
    public void OnOpenPanel()
    {
        // Re-reads fame and bank balance from PropertyManage; the donation and bank actions call
        // it after each success.
        fameText.text = PropertyManage.Instance.Fame.ToString("F0");
        bankBalanceText.text = PropertyManage.Instance.BankBalance.ToString("F0");
    }

    /// <summary>
    /// 重设排行榜集合。。用于读档
    /// </summary>
    /// <param name="saveForbesItems"></param>
    public void ReSetForbesShowItem(List<SaveForbesItem> saveForbesItems)
    {
        // A null list leaves the ranking as it is. Otherwise saved entries overwrite existing rows
        // by index, extra entries get new rows from the prefab, and surplus rows are destroyed
        // from the end, so the list ends up the same length as the save.
        if (saveForbesItems != null)
        {
            for (int i = 0; i < saveForbesItems.Count; i++)
            {
                if (i < ForbesShowItemList.Count)//重置
                {
                    ForbesShowItemList[i].AllProperty = saveForbesItems[i].allProperty;
                    ForbesShowItemList[i].CompanyName = saveForbesItems[i].companyName;
                    ForbesShowItemList[i].MaxProperty = saveForbesItems[i].maxProperty;
                    ForbesShowItemList[i].IsDecisioned = saveForbesItems[i].isDecisioned;
                    ForbesShowItemList[i].IsAddInvestment = saveForbesItems[i].isAddInvestment;
                    // IsPurchased is written after AllProperty so its setter rebuilds the price
                    // label and button visibility with the restored flag.
                    ForbesShowItemList[i].IsPurchased = saveForbesItems[i].isPurchased;
                    ForbesShowItemList[i].IsMyself = saveForbesItems[i].isMyself;
                }
                else//新建
                {
                    ForbesShowItem forbesShowItem = Instantiate(forbesItemPrefab, forbesGridTrans).GetComponent<ForbesShowItem>();
                    forbesShowItem.AllProperty = saveForbesItems[i].allProperty;
                    forbesShowItem.CompanyName = saveForbesItems[i].companyName;
                    forbesShowItem.MaxProperty = saveForbesItems[i].maxProperty;
                    forbesShowItem.IsDecisioned = saveForbesItems[i].isDecisioned;
                    forbesShowItem.IsAddInvestment = saveForbesItems[i].isAddInvestment;
                    forbesShowItem.IsPurchased = saveForbesItems[i].isPurchased;
                    forbesShowItem.IsMyself = saveForbesItems[i].isMyself;
                    ForbesShowItemList.Add(forbesShowItem);
                }
            }
            if (ForbesShowItemList.Count > saveForbesItems.Count)//删除
            {
                // Removing from the end keeps the indexes of the rows still to be removed valid.
                for (int i = ForbesShowItemList.Count - 1; i >= saveForbesItems.Count; i--)
                {
                    Destroy(ForbesShowItemList[i].gameObject);
                    ForbesShowItemList.RemoveAt(i);
                }
            }
            // The player's row is looked up again because rows were reused or recreated from the
            // save.
            for (int i = 0; i < ForbesShowItemList.Count; i++)
            {
                if (ForbesShowItemList[i].IsMyself)
                {
                    myForbesItemObj = ForbesShowItemList[i].gameObject;
                    break;
                }
            }
            // SetSort reorders the grid and recomputes the rank from the loaded properties.
            SetSort();
        }
    }

    /// <summary>
    /// Backing field for IsBeListed; written here only through that property's setter.
    /// </summary>
    bool isBeListed = false;

    /// <summary>
    /// 上市申请。
    /// 总资产5000万，近30天出货盈利100万。
    /// 预计获得1.2-1.5倍募集资本。
    /// </summary>
    public void OnClickBeList()
    {
        // Both listing thresholds read PropertyManage.Cash; the 30-day figure is cash in from
        // trades minus cash out from trades.
        float cashMoney = PropertyManage.Instance.Cash;
        if (cashMoney > 50000000)
        {
            //最近一个月
            CashStatistics cashStatistics = TradeManage.Instance.GetStatisticsByDay(30);
            if(cashStatistics!=null&&cashStatistics.tradeInCash- cashStatistics.tradeOutCash > 1000000)
            {
                int beListStockNum = BaseTools.GetIntConvert(beListInput.text);
                // cashMoney is a float, so this is a real ratio; e.g. cash 60,000,000 with
                // 15,000,000 entered gives 0.25. Above 400,000,000 in cash the minimum share is
                // 10%, otherwise 25%.
                float beListBase = (beListStockNum / cashMoney);
                if (cashMoney > 400000000)
                {
                    if (beListBase < 0.1)
                    {
                        SystemNotice.Instance.ShowSystemNotice("发行股数需要大于10%："+ (cashMoney * 0.1f).ToString("F0"));
                        return;
                    }
                }
                else if ( beListBase < 0.25)
                {
                    SystemNotice.Instance.ShowSystemNotice("发行股数需要大于25%：" + (cashMoney * 0.25f).ToString("F0"));
                    return;
                }
                // The checks above used cash at click time; the payment inside the callback can
                // still fail if cash dropped before confirming.
                MessageBox.Show("是否确认发行上市或增发股票？支付"+ beListStockNum.ToString("F0") + "，预计获得1.2-1.5倍募集资本【有5%几率上市失败】", MessageBoxType.ConfirmCancel, () =>
                {
                    Deal deal = new Deal();
                    deal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                    deal.DealId = deal.DealDate;
                    deal.DealTotalPrice = -beListStockNum;
                    deal.DealType = 2;//金融行为
                    deal.DealCompany = new Company();
                    deal.DealCompany.CompanyName = "证券发行中心";
                    deal.DealInfo = "发行股票股本";
                    bool result = PropertyManage.Instance.TryCashOut(deal);
                    if (result)
                    {
                        // A draw below 5 in [0, 100) is the 5% failure, which keeps the amount
                        // already paid and lists nothing.
                        if(Random.Range(0f, 100f)<5f)
                        {
                            SystemNotice.Instance.ShowSystemNotice("由于股票市场与各因素原因，公司上市失败！上市资本全部亏空");
                        }
                        else
                        {
                            IsBeListed = true;
                            float returnMultiple = Random.Range(1.2f, 1.5f);
                            //股票设置
                            StockManage.Instance.CreateNewStockItem(beListStockNum, returnMultiple);

                            Deal raiseDeal = new Deal();
                            raiseDeal.DealDate = GameTimeManage.Instance.TryGetGameDateTimeStr();
                            raiseDeal.DealId = raiseDeal.DealDate;
                            // The raise returns the paid amount times 1.2 to 1.5, e.g. 15,000,000
                            // at 1.3 brings back 19,500,000.
                            raiseDeal.DealTotalPrice = beListStockNum * returnMultiple;
                            raiseDeal.DealType = 2;//金融行为
                            raiseDeal.DealCompany = new Company();
                            raiseDeal.DealCompany.CompanyName = "证券发行中心";
                            raiseDeal.DealInfo = "股票发行募资";
                            PropertyManage.Instance.TryCashIn(raiseDeal);

                            SystemNotice.Instance.ShowSystemNotice("股票发行成功，您的股票请在【股票】页面查看");
                        }
                    }
                    else
                    {//资金不足
                        SystemNotice.Instance.ShowSystemNotice("资金不足");
                    }
                }, () =>
                {
                    //no
                });
            }
            else
            {
                SystemNotice.Instance.ShowSystemNotice("近30天出货盈利不满足上市标准：100万");
            }
        }
        else
        {
            SystemNotice.Instance.ShowSystemNotice("总资产不满足上市标准：5000万");
        }
    }
}
