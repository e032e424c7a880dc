/*
 * Simulated company stock driven by GameTimeManage hour changes. Each hour from 9 to 17 moves the
 * price up or down by a random factor. At 18 it records the day's open and close, and at 0 it
 * unlocks shares locked that day and sets a new open price. Holdings are split into tradable and
 * locked counts with a running average purchase price, and StockStatus becomes 2 when the price
 * moves more than 20% from the open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameTimeManage;

public class StockItem : MonoBehaviour
{
    public Text companyNameText;
    public Text currStockPriceText;
    public Text currHaveNumText;
    [SerializeField]
    string companyName;
    [SerializeField]
    float currStockPrice;
    [SerializeField]
    float openStockPrice;
    [SerializeField]
    float totalNum=100000000;
    float currHaveNum;
    /// <summary>
    /// Shares that cannot be traded yet; they are added to CurrHaveNum at hour 0.
    /// </summary>
    float currHaveLockNum;
    int stockStatus;
    /// <summary>
    /// Hourly price points, each with closeStockPrice -1; the oldest are removed from the front
    /// when more than 24 are stored.
    /// </summary>
    List<StockChange> stockHourChangeList = new List<StockChange>();
    /// <summary>
    /// Daily open and close records, trimmed to the latest 30.
    /// </summary>
    List<StockChange> stockDayChangeList = new List<StockChange>();
    float averagePrice;
    public string CompanyName
    {
        get
        {
            return companyName;
        }
        set
        {
            companyName = value;
            companyNameText.text = CompanyName;
        }
    }
    public float CurrStockPrice
    {
        get
        {
            return currStockPrice;
        }
        set
        {
            currStockPrice = value;
        }
    }
    public float CurrHaveNum
    {
        get
        {
            return currHaveNum;
        }
        set
        {
            currHaveNum = value;
        }
    }
    public float CurrHaveLockNum
    {
        get
        {
            return currHaveLockNum;
        }
        // Before storing, blends the average with value shares at the current price. For example,
        // average 10 over 100 held shares plus value 50 at price 13 gives (1000 + 650) / 150 = 11.
        // There is no blending while the average is 0 or the total is not positive, and setting 0
        // leaves the average unchanged.
        set
        {
            if(this.AveragePrice>0 && this.CurrHaveLockNum+this.CurrHaveNum+value>0)
            {
                this.AveragePrice = (this.AveragePrice * (this.CurrHaveLockNum + this.CurrHaveNum) + value * this.CurrStockPrice) / (this.CurrHaveLockNum + this.CurrHaveNum + value);
            }
            currHaveLockNum = value;
        }
    }
    public int StockStatus
    {
        get { return stockStatus; }
        set { stockStatus = value; }
    }
    public List<StockChange> StockHourChangeList
    {
        get { return stockHourChangeList; }
        set { stockHourChangeList = value; }
    }
    public List<StockChange> StockDayChangeList
    {
        get { return stockDayChangeList; }
        set { stockDayChangeList = value; }
    }
    public float OpenStockPrice
    {
        get
        {
            return openStockPrice;
        }
        set
        {
            openStockPrice = value;
            // The first open price seeds AveragePrice while the average is still unset.
            if (this.AveragePrice <= 0)
            {
                AveragePrice = this.OpenStockPrice;
            }
        }
    }
    public float AveragePrice
    {
        get
        {
            return averagePrice;
        }
        set
        {
            // Non-positive values are ignored, so once the average is set it never drops back to
            // 0.
            if (value > 0)
            {
                averagePrice = value;
            }
        }
    }
    public float TotalNum
    {
        get { return totalNum; }
        set { totalNum = value; }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Subscribes to the hourly event; OpenStockPrice is taken from the starting price after
        // the first display.
        MonoSingletonBase<GameTimeManage>.Instance.OnGameTimeChange += Instance_OnGameTimeChange;
        SetShow();
        OpenStockPrice = CurrStockPrice;
    }

    private void Instance_OnGameTimeChange(int hour)
    {
        // Trading runs from hour 9 through 17 inclusive. Status resets to 0 each trading hour, so
        // a limit status of 2 lasts only until the next move checks it again.
        if (hour >= 9 && hour <= 17)
        { 
            if (this.StockStatus != 0)
            {
                this.StockStatus = 0;
            }
            // Float overloads: the sign of a value in -1..1 picks up or down, and the factor lies
            // between 1 and 1.03.
            float adjust = Random.Range(-1, 1f);
            float changeValue = Random.Range(1, 1.03f);
            ChangeStockPrice(adjust , changeValue);
        }
        else
        {
            if (this.StockStatus != 1)
            {
                this.StockStatus = 1;
            }
        }
        // Hour 18 is after trading, so the close recorded is the day's last hourly price.
        if (hour == 18)
        {
            StockChange stockChange = new StockChange();
            stockChange.closeStockPrice = this.CurrStockPrice;
            stockChange.openStockPrice = this.OpenStockPrice;
            stockChange.day = (int)MonoSingletonBase<GameTimeManage>.Instance.TotalDay;
            this.StockDayChangeList.Add(stockChange);
            CheckStockDayDelete();
        }
        // At midnight, locked shares become tradable and the current price becomes the next day's
        // open.
        if (hour == 0)
        {
            this.CurrHaveNum += this.CurrHaveLockNum;
            this.CurrHaveLockNum = 0;
            this.OpenStockPrice = this.CurrStockPrice;
        }
    }

    private void CheckStockDayDelete()
    {
        if (StockDayChangeList.Count > 30)
        {
            int allCount = StockDayChangeList.Count;
            // Removes from index allCount-31 down to 0, keeping the newest 30; with 31 entries
            // only index 0 is removed.
            for (int i = allCount - 31; i >= 0; i--)
            {
                StockDayChangeList.RemoveAt(i);
            }
        }
    }
    private void CheckStockHourDelete()
    {
        if (StockHourChangeList.Count > 24)
        {
            int allCount = StockHourChangeList.Count;
            for (int i = allCount - 24; i >= 0; i--)
            {
                StockHourChangeList.RemoveAt(i);
            }
        }
    }
    public void SetShow()
    {
        this.companyNameText.text = this.CompanyName;
        this.currStockPriceText.text = "当前股价："+ this.CurrStockPrice.ToString("F3");
        this.currHaveNumText.text = "当前持有："+ (this.CurrHaveNum+this.CurrHaveLockNum).ToString("F0")+"股";
    }
    public void OnClickStockItem()
    {
        MonoSingletonBase<StockManage>.Instance.OnShowPriceDetailShow(this);
    }
    /// <summary>
    /// Works like the public overload but draws its own random direction and factor and records the
    /// given day.
    /// </summary>
    void ChangeStockPrice(int day)
    {
        float adjust = Random.Range(-1, 1f);
        float changeValue = Random.Range(1, 1.03f);
        float changeTemp;
        if(adjust>=0)
        {
            changeTemp = this.CurrStockPrice*changeValue;
        }
        else
        {
            changeTemp = this.CurrStockPrice / changeValue;
        }  
        this.CurrStockPrice = changeTemp;
        if (OpenStockPrice != 0 && changeTemp / OpenStockPrice > 1.2)
        {
            StockStatus = 2;
        }
        else if (OpenStockPrice != 0 && OpenStockPrice / changeTemp > 1.2)
        {
            StockStatus = 2;
        }
        StockChange stockChange = new StockChange();
        stockChange.closeStockPrice = -1;
        stockChange.openStockPrice = this.CurrStockPrice;
        stockChange.day = day;
        this.StockHourChangeList.Add(stockChange);
        CheckStockHourDelete();
        SetShow();
    }
    /// <summary>
    /// Multiplies the price by changePro when changeAdjust is not negative and divides otherwise,
    /// so price 10 with 1.02 becomes 10.2 or about 9.804.
    /// </summary>
    public void ChangeStockPrice(float changeAdjust,float changePro)
    {
        float changeTemp;
        if (changeAdjust >= 0)
        {
            changeTemp = this.CurrStockPrice * changePro;
        }
        else
        {
            changeTemp = this.CurrStockPrice / changePro;
        }
        this.CurrStockPrice = changeTemp;
        // Limit check against the open: with an open of 10, a price above 12 or below about 8.333
        // sets status 2.
        if (OpenStockPrice != 0 && changeTemp / OpenStockPrice > 1.2)
        {
            StockStatus = 2;
        }
        else if (OpenStockPrice != 0 && OpenStockPrice / changeTemp > 1.2)
        {
            StockStatus = 2;
        }
        StockChange stockChange = new StockChange();
        stockChange.closeStockPrice = -1;
        stockChange.openStockPrice = this.CurrStockPrice;
        stockChange.day = (int)MonoSingletonBase<GameTimeManage>.Instance.TotalDay;
        this.StockHourChangeList.Add(stockChange);
        CheckStockHourDelete();
        SetShow();
    }
    /// <summary>
    /// Maps the status codes to display text: 0 open, 1 closed, 2 limit up or down, 3 halted.
    /// </summary>
    public string TryGetStockItemStatusStr()
    {
        switch (this.StockStatus)
        {
            case 0: return "正常开盘";//正常开盘
            case 1: return "收盘";//收盘
            case 2: return "涨/跌停板";//涨停
            case 3: return "停止交易";//停牌
            default: return "位置状态";
        }
    }
    public string TryGetStockItemInfoStr()
    {
        return this.CompanyName+ "\n状态:" + TryGetStockItemStatusStr() + " 流通股数:" + TotalNum.ToString("F0") + " 当前股价:" + CurrStockPrice.ToString("F3") + "\n当前可交易持股:" + CurrHaveNum.ToString("F0") + "  不可交易持股:" + CurrHaveLockNum.ToString("F0")+"\n平均交易股价："+AveragePrice.ToString("F3");
    }
}
