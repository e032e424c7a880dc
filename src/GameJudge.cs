/*
 * Decides whether the company can still cover what it owes and, if it cannot, sells assets at half
 * price or declares failure. Judge computes the shortfall and then liquidates in three stages:
 * cache box contents, then plant and lab machines, then rooms from the last to the first. After
 * each sale it checks whether the accumulated value covers the shortfall. As soon as it does,
 * TryRepaymentAsset credits the money and pays back wages and overdue loans. If every stage runs
 * out, GameStatus becomes 2, which opens the game-over panel, and OnClickEnsure deletes the save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameJudge : MonoSingletonBase<GameJudge>
{
    public GameObject gameOverPanel;

    public Text contentText;

    /// <summary>
    /// 是否显示结束面板
    /// </summary>
    private bool isShowPanel;
    /// <summary>
    /// Setting this also shows or hides gameOverPanel, so the panel always follows the flag.
    /// </summary>
    public bool IsShowPanel
    {
        get { return isShowPanel; }
        set
        {
            isShowPanel = value;
            gameOverPanel.SetActive(IsShowPanel);
        }
    }

    private int gameStatus; //0 初始 1 胜利 2 失败
    /// <summary>
    /// Only the value 2 opens the panel; other values just store the status.
    /// </summary>
    public int GameStatus
    {
        get { return gameStatus; }
        set {
            gameStatus = value;
            if (GameStatus == 2)
            {
                IsShowPanel = true;
            }
        }
    }

    void Start()
    {
        IsShowPanel = false;
    }

    /// <summary>
    /// Judge是否能正常持续公司
    /// </summary>
    public void Judge()
    {
        int i = 0;
        //计算当前有多少钱能继续维持公司的运行
        //得到现金-贷款和待支付的工资 即为最优能引入的钱
        float waitPayMoney = 0.0f; //贷款和工资 还款
        // Shortfall = overdue loan repayments + back pay − cash + 5000. For example, 20,000 +
        // 10,000 − 8,000 + 5,000 = 27,000. A negative shortfall is covered by the first sale.
        for(i = 0;i < MonoSingletonBase<TradeManage>.Instance.BankLoanList.Count; i++)
        {
            if(MonoSingletonBase<TradeManage>.Instance.BankLoanList[i].BankLoanStatus == BankLoanShowItem.bankLoanStatusEnum.Timeout)
            {
                waitPayMoney += MonoSingletonBase<TradeManage>.Instance.BankLoanList[i].Bankloan.TryGetPrePayMoney();
            }
        }
        waitPayMoney += MonoSingletonBase<PropertyManage>.Instance.BackPay;
        waitPayMoney -= MonoSingletonBase<PropertyManage>.Instance.Cash;
        waitPayMoney += 5000;//额外再加的

        List<DealItem> dealItems = new List<DealItem>();

        //从缓存箱开始 获取所有 出售 
        List<CacheBoxManageItem> cacheBoxManageItems = MonoSingletonBase<TaskQueueManage>.Instance.AllCacheBoxList;
        for(i = 0; i < cacheBoxManageItems.Count; i++)
        {
            // A box counts as holding stock if its item name is non-empty. Its quantity is zeroed
            // after being taken, but the name stays.
            if(cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemName!=string.Empty)
            {
                // Boxes with the same item merge into one entry, which keeps the half price taken
                // from the first box.
                DealItem dealItem = dealItems.Find(x => x.Item == cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemName);
                if(dealItem != null)
                {
                    dealItem.Num += (int)cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemNum;
                }
                else
                {
                    DealItem newDealItem = new DealItem();
                    newDealItem.Item = cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemName;
                    newDealItem.Num = (int)cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemNum;
                    //价格为半价
                    newDealItem.DealPrice = MonoSingletonBase<ItemManage>.Instance.TryGetItemCurrPrice(newDealItem.Item) / 2.0f;
                    dealItems.Add(newDealItem);
                }
                //然后将缓存箱的物品清空
                cacheBoxManageItems[i].CacheBox.CurrCacheItems.itemNum = 0;
              
                // The coverage check runs after each box, so liquidation stops at the first box
                // that is enough.
                if(waitPayMoney <= TryGetTotalPrice(dealItems))
                {
                    TryRepaymentAsset(dealItems);
                    break;
                }
            }           
        }
        // An index below the count means the loop broke early, because the debt was covered and
        // repaid.
        if (i < cacheBoxManageItems.Count)
        {
            return;
        }
        //开始将生产的机器加入
        List<RoomItem> roomItems = MonoSingletonBase<FactoryInfoPanel>.Instance.roomItemList;
        for(i = 0;i < roomItems.Count; i++)
        {
            // Plant and lab rooms are sold as one machine each at half market value and then set
            // to empty; other room kinds add nothing.
            if(roomItems[i].RoomType == RoomTypeEnum.Plant)
            {
                DealItem newDealitem = new DealItem();
                //获取物品名称
                newDealitem.Item = roomItems[i].Machine.ItemName;
                newDealitem.Num =  1;
                newDealitem.DealPrice = roomItems[i].Machine.MarketValue / 2f;
                //将这个选择为空
                roomItems[i].RoomType = RoomTypeEnum.Empty;
                dealItems.Add(newDealitem);
            }
            else if (roomItems[i].RoomType == RoomTypeEnum.Lab)
            {
                ManualMachine manualMachine = roomItems[i].GetComponentInChildren<ManualMachine>();
                DealItem newDealitem = new DealItem();
                //获取物品名称
                newDealitem.Item =  manualMachine.ItemName;
                newDealitem.Num = 1;
                newDealitem.DealPrice = manualMachine.MarketValue / 2f;
                roomItems[i].RoomType = RoomTypeEnum.Empty;
                dealItems.Add(newDealitem);
            }

            // This check runs for every room, including the ones that sold nothing.
            if (waitPayMoney <= TryGetTotalPrice(dealItems))
            {
                TryRepaymentAsset(dealItems);
                break;
            }
        }

        if (i < roomItems.Count)
        {
            return;
        }

        //开始按顺序 出售 消耗当前设备
        for ( i = roomItems.Count - 1;i >= 0; i--)
        {
            // Each room is sold at half its purchase price and destroyed before the check runs.
            DealItem newDealitem = new DealItem();
            //获取物品名称
            newDealitem.Item = roomItems[i].RoomName;
            newDealitem.Num = 1;
            newDealitem.DealPrice = roomItems[i].BuyPrice / 2f;
            dealItems.Add(newDealitem);
           
            MonoSingletonBase<FactoryInfoPanel>.Instance.DestroyRoom(roomItems[i]);

            if (waitPayMoney <= TryGetTotalPrice(dealItems))
            {
                TryRepaymentAsset(dealItems);
                break;
            }
        }

        // If i is still 0 or more, a break happened; only a full pass with nothing left sets the
        // failure state.
        if (i >= 0)
        {
            return;
        }

        //判定游戏结束 游戏失败
        GameStatus = 2;     
    }

    /// <summary>
    /// 尝试抵债
    /// </summary>
    public void TryRepaymentAsset(List<DealItem> dealItems)
    {
        // The message box only informs the player: both callbacks are empty, and the repayment
        // below runs without waiting for them.
        MessageBox.Show("检查到您无力支付当前贷款或员工工资，法院判处资产抵债！您的部分物品或房间设备资产按市场半价出售 详情查看【资产流水】记录", MessageBoxType.Confirm, () => {
            //确认按钮
        }, () =>
        {
            //取消按钮
        });


        Deal deal = new Deal();
        deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
        deal.DealId = deal.DealDate;
        deal.DealTotalPrice = TryGetTotalPrice(dealItems);
        deal.DealType = 2;
        deal.DealCompany = new Company();
        deal.DealCompany.CompanyName = "国度地产";
        deal.DealItems = dealItems;
        deal.DealInfo = "资产抵债";

        // Crediting the sale comes first, so the cash is there for the back pay and loan payments
        // that follow.
        MonoSingletonBase<PropertyManage>.Instance.TryCashIn(deal);
        if (MonoSingletonBase<PropertyManage>.Instance.BackPay > 0)
            MonoSingletonBase<PropertyManage>.Instance.PayBackPay();//先返还工资

        //处理贷款
        List<BankLoanShowItem> showItems = MonoSingletonBase<TradeManage>.Instance.BankLoanList;
        // Every overdue loan is paid through its own pay-now handler.
        for (int i = 0; i < showItems.Count; i++)
        {
            if (showItems[i].BankLoanStatus == BankLoanShowItem.bankLoanStatusEnum.Timeout)
            {
                //处理过期的银行贷款
                showItems[i].OnClickPayNow();
            }
        }
    }

    /// <summary>
    /// 总价
    /// </summary>
    /// <param name="dealItems"></param>
    /// <returns></returns>
    public float TryGetTotalPrice(List<DealItem> dealItems)
    {
        // Sum of quantity × price; for example, 3 items at 40 plus one machine at 500 gives 620.
        // An empty list gives 0.
        float total = 0;
        for (int i = 0; i < dealItems.Count; i++)
        {
            total += dealItems[i].Num * dealItems[i].DealPrice;
        }
        return total;
    }

    /// <summary>
    /// 确认退出
    /// </summary>
    public void OnClickEnsure()
    {
        //删除存档
        string path = PlayerPrefs.GetString("filePath");
        BaseTools.DeleteFile(path);
        // Removing the key stops LoadRecoveryManage from trying to load the deleted file.
        PlayerPrefs.DeleteKey("filePath");
        MonoSingletonBase<SaveManage>.Instance.BackMain();
    }
}
