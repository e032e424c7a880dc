/*
 * Keeps the player's money, bank deposit, fame, back pay, deal history, daily cash statistics and
 * investments, and mirrors cash, fame, bank and loan figures into UI texts. Start subscribes to
 * the game's day-change event, and that handler drives the recurring work: it pays wages on day
 * "05", settles investments and patents on day "10", and adds bank interest every day. Every
 * payment goes through TryCashOut or TryCashIn, which log the deal, update company relations, roll
 * the amount into per-day statistics and trim both history lists. A failed wage payment adds the
 * amount to BackPay, whose setter asks GameJudge to check for game over whenever Cash is below the
 * debt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PropertyManage : MonoSingletonBase<PropertyManage>
{

    public Text cashText; //金钱文本
    public Text loansText;//贷款
    public Text fameText;//名望文本

    public Text bankText;//银行文本

    public Image loansWaringImg;
    public Text loansWaringText;

    /// <summary>
    /// Setting Cash always refreshes the cash text and passes the new value to ForbesManage, so
    /// even internal deductions reach the UI and the ranking.
    /// </summary>
    public float Cash
    {
        get
        {
            return cash;
        }
        set
        {
            cash = value;
            SetShow();
            MonoSingletonBase<ForbesManage>.Instance.SetMyProperty(Cash);
        }
    }
    [SerializeField]
    private float cash;               //金钱
    private float fame;                //名望

    private float bankBalance;         //存入银行的余额

    private float exploitationLicenseDay;//采矿证到期时间

    private int peopleInsurance;//员工保险等级

    /// <summary>
    /// Starts at 1 and is advanced by one on every game day in Instance_OnGameDayChange.
    /// </summary>
    private int lastExplodeDay = 1; //上次开采行为的日期

    [SerializeField]
    private List<Deal> dealList = new List<Deal>();                //交易记录列表

    [SerializeField]
    private float backPay;//拖欠费用

    private List<CashStatistics> cashStatisticsList = new List<CashStatistics>();//交易统计列表

    private List<Investment> investmentList = new List<Investment>();//投资列表

    // Use this for initialization
    void Start()
    {
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += Instance_OnGameDayChange;
        SetShow();
        TrySetBankLoanShow();
    }

    /// <summary>
    /// Runs once per game day and relies on dayStr being the two-digit day of the month.
    /// ExploitationLicenseDay is decremented through its setter, so it stops at 0 rather than going
    /// negative.
    /// </summary>
    private void Instance_OnGameDayChange(float day, string dayStr)
    {
        LastExplodeDay += 1;
        ExploitationLicenseDay -= 1;

        if (dayStr == "05")
        {
            MonoSingletonBase<PropertyManage>.Instance.PayCalculation();
        }
        else if (dayStr == "10")
        {
            MonoSingletonBase<PropertyManage>.Instance.SettleInvestment();
            MonoSingletonBase<PatentManage>.Instance.SettlePatentReturnMoney();
        }

        // Interest is 0.05% of the deposit and is added on every day change, not once a month; for
        // example, a balance of 10000 gains 5. Nothing is added while the balance is zero or
        // negative.
        float monthInterest = (float)(BankBalance * 0.0005);
        if (monthInterest > 0)
        {
            BankBalance += monthInterest;
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("存入银行利息" + monthInterest + "已经结算");
        }

        // Achievement ids 1 and 2 are the ones TryCashIn and TryCashOut report amounts to; here
        // they are called with zero at each day change.
        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(1, 0);
        MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(2, 0);
    }

    public List<Deal> DealList
    {
        get
        {
            return dealList;
        }
        set
        {
            dealList = value;
        }
    }

    /// <summary>
    /// The check runs on every assignment, even one that keeps the same value. For example, with
    /// BackPay 2000 and Cash 500, GameJudge.Judge is called.
    /// </summary>
    public float BackPay
    {
        get
        {
            return backPay;
        }
        set
        {
            backPay = value;
            if (BackPay > 0 && Cash < BackPay)
            {
                //如果拖欠工资，开始判定游戏结束
                MonoSingletonBase<GameJudge>.Instance.Judge();
            }
        }
    }

    public List<CashStatistics> CashStatisticsList
    {
        get
        {
            return cashStatisticsList;
        }

        set
        {
            cashStatisticsList = value;
        }
    }

    public float Fame
    {
        get
        {
            return fame;
        }

        set
        {
            fame = value;
            //名望发生变动实时反映到UI
            fameText.text = Fame.ToString("F0");

        }
    }
    /// <summary>
    /// Negative or zero values are stored as 0, so the daily decrement can never take the remaining
    /// licence days below zero.
    /// </summary>
    public float ExploitationLicenseDay {
        get {
            return exploitationLicenseDay;
        }

        set {
            if (value <= 0) {
                 exploitationLicenseDay = 0;
            }
            else {
                exploitationLicenseDay = value;
            }    
        }
    }

    public List<Investment> InvestmentList
    {
        get
        {
            return investmentList;
        }

        set
        {
            investmentList = value;
        }
    }

    public float BankBalance
    {
        get
        {
            return bankBalance;
        }

        set
        {
            bankBalance = value;
            //银行余额发生变动实时反映到UI
            bankText.text = BankBalance.ToString("F0");
        }
    }

    public int PeopleInsurance
    {
        get
        {
            return peopleInsurance;
        }

        set
        {
            peopleInsurance = value;
        }
    }

    public int LastExplodeDay
    {
        get
        {
            return lastExplodeDay;
        }

        set
        {
            lastExplodeDay = value;
        }
    } 

    //设置前台UI数据
    private void SetShow()
    {
        cashText.text = "￥" + Cash.ToString("F0");

    }

    /// <summary>
    /// 扣钱交易
    /// </summary>
    /// <param name="_deal"></param>
    /// <returns></returns>
    public bool TryCashOut(Deal _deal)
    {
        if (_deal != null)
        {
            if (_deal.DealTotalPrice >= 0)
            {
                return false;
            }

            if (Cash + BankBalance - Mathf.Abs(_deal.DealTotalPrice) >= 0 || MonoSingletonBase<StoryModeManage>.Instance.IsIgnoreCash())
            {
                // Cash is used first and the bank covers the rest. For example, with Cash 300,
                // BankBalance 500 and a price of -600, needBankCash is 300, the bank drops to 200
                // and Cash becomes 0.
                if (Cash >= Mathf.Abs(_deal.DealTotalPrice))
                {
                    Cash -= Mathf.Abs(_deal.DealTotalPrice);
                }
                else
                {
                    //先扣银行，再扣除资金
                    float needBankCash = Mathf.Abs(_deal.DealTotalPrice) - Cash;
                    // The bank is debited before Cash is zeroed because needBankCash was already
                    // computed from the old Cash.
                    BankBalance -= needBankCash;
                    Cash = 0;
                }
                DealList.Add(_deal);
                MonoSingletonBase<TradeManage>.Instance.CreateCashFlowItem(_deal);

                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【财务】" + "出账" + _deal.DealTotalPrice.ToString("F0"));

                // Deals whose info contains the breach marker cost 10 relation points with the
                // deal's company; all other payments gain 5. DealCompany must not be null here.
                if (_deal.DealInfo.Contains("违约"))
                {
                    _deal.DealCompany.CompanyRelation -= 10;
                }
                else
                {
                    _deal.DealCompany.CompanyRelation += 5;
                }
                CheckDealDelete();
                CashStatistics(_deal.DealType, _deal.DealTotalPrice, (int)MonoSingletonBase<GameTimeManage>.Instance.TotalDay);
                // Bank-related deals are left out of the spending total reported to achievement 2.
                if (!_deal.DealInfo.Contains("银行"))
                {
                    MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(2, Mathf.Abs(_deal.DealTotalPrice));
                }
                return true;
            }
            else
            {

                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Accepts only positive prices, adds them to Cash, and then does the same logging, statistics
    /// and trimming as TryCashOut. The company relation always rises by 5, and non-bank income is
    /// reported to achievement 1.
    /// </summary>
    public bool TryCashIn(Deal _deal)
    {
        if (_deal != null)
        {
            if (_deal.DealTotalPrice <= 0)
            {
                return false;
            }
            Cash += Mathf.Abs(_deal.DealTotalPrice);
            DealList.Add(_deal);
            MonoSingletonBase<TradeManage>.Instance.CreateCashFlowItem(_deal);

            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("【财务】" + "入账" + _deal.DealTotalPrice.ToString("F0"));
            _deal.DealCompany.CompanyRelation += 5;

            CheckDealDelete();

            CashStatistics(_deal.DealType, _deal.DealTotalPrice,(int) MonoSingletonBase<GameTimeManage>.Instance.TotalDay);
            if (!_deal.DealInfo.Contains("银行"))
            {
                MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(1, _deal.DealTotalPrice);
            }
            return true;

        }

        return false;
    }

    /// <summary>
    /// Only positive amounts count. Gains are also reported to achievement 3.
    /// </summary>
    public bool TryFameIn(float fameValue)
    {
        if (fameValue > 0)
        {
            Fame += fameValue;
            MonoSingletonBase<AchievementManage>.Instance.SetAchievementValue(3, fameValue);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Rejects zero and negative amounts, so it can never raise fame.
    /// </summary>
    public bool TryFameOut(float fameValue)
    {
        {
            if (fameValue > 0)
            {
                Fame -= fameValue;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the amount to the bucket for that game day, splitting by type (1 for trade, 2 for
    /// other) and by sign, and storing outflows as positive numbers. For example, type 2 and -500
    /// on day 12 adds 500 to tradeOtherOutCash. Types other than 1 or 2 match a day but add
    /// nothing. The list is trimmed only when a new day bucket is created.
    /// </summary>
    private void CashStatistics(int _cashType, float _cash, int _day)
    {
        if (_cash == 0) return;
        for (int i = 0; i < CashStatisticsList.Count; i++)
        {
            if (CashStatisticsList[i].day == _day)
            {
                if (_cashType == 1 && _cash > 0)
                {
                    CashStatisticsList[i].tradeInCash += _cash;
                }
                else if (_cashType == 2 && _cash > 0)
                {
                    CashStatisticsList[i].tradeOtherInCash += _cash;
                }
                else if (_cashType == 1 && _cash < 0)
                {
                    CashStatisticsList[i].tradeOutCash += -_cash;
                }
                else if (_cashType == 2 && _cash < 0)
                {
                    CashStatisticsList[i].tradeOtherOutCash += -_cash;
                }
                return;
            }
        }
        CashStatistics cashStatistics = new CashStatistics();
        cashStatistics.day = _day;
        if (_cashType == 1 && _cash > 0)
        {
            cashStatistics.tradeInCash += _cash;
        }
        else if (_cashType == 2 && _cash > 0)
        {
            cashStatistics.tradeOtherInCash += _cash;
        }
        else if (_cashType == 1 && _cash < 0)
        {
            cashStatistics.tradeOutCash += -_cash;
        }
        else if (_cashType == 2 && _cash < 0)
        {
            cashStatistics.tradeOtherOutCash += -_cash;
        }

        CashStatisticsList.Add(cashStatistics);
        CheckCashStatisticsDelete();
    }

    /// <summary>
    /// Removes indices tempCount-31 down to 0, oldest first, e.g. 31 entries lose index 0, leaving
    /// 30.
    /// </summary>
    private void CheckCashStatisticsDelete()
    {
        if (CashStatisticsList.Count > 30)
        {
            int tempCount = CashStatisticsList.Count;
            for (int i = tempCount - 31; i >= 0; i--)
            {
                CashStatisticsList.RemoveAt(i); 
            }
        }
    }

    /// <summary>
    /// Same trim as the statistics, e.g. 41 deals lose index 0, leaving 40.
    /// </summary>
    private void CheckDealDelete()
    {
        if (DealList.Count > 40)
        {
            int tempCount = DealList.Count;
            for (int i = tempCount - 41; i >= 0; i--)
            {
                DealList.RemoveAt(i);
            }
        }

    }

    /// <summary>
    /// Wages come from the FactoryInfoPanel staff list, scaled by the story mode's pay factor and
    /// each person's level effect 4. JoinDate must be a string that System.Convert.ToDateTime can
    /// parse.
    /// </summary>
    public void PayCalculation()
    {
        List<People> _people = MonoSingletonBase<FactoryInfoPanel>.Instance.PeopleList;
        float totalPay = 0; //总共的工资

        float payAddtion= MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyPeoplePayAddition; //故事模式对员工工资的影响

        for (int i = 0; i < _people.Count; i++)
        {

            System.DateTime joinDate = System.Convert.ToDateTime(_people[i].JoinDate);
            float joinDays = (MonoSingletonBase<GameTimeManage>.Instance.GameDate - joinDate).Days;


            // Staff who have been in the job for more than 28 days get a full month's pay; others
            // get joinDays/30 of it. For example, with a Pay of 3000 and both factors at 1, 15
            // days pays 1500, 28 days pays 2800 and 29 days pays 3000.
            if (joinDays > 28)
            {
                totalPay += _people[i].PeopleClass.Pay * payAddtion * _people[i].TryGetLevelEffectValue(4);


            }
            else
            {
                totalPay += _people[i].PeopleClass.Pay * (joinDays / 30f) *payAddtion * _people[i].TryGetLevelEffectValue(4);
            }
        }

        if (totalPay > 0)
        {
            //生成记录
            Deal tempDeal = new Deal();
            tempDeal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
            tempDeal.DealId = tempDeal.DealDate;
            // The price is negative because TryCashOut rejects non-negative prices. Type 2 places
            // the amount in the "other" outflow statistics.
            tempDeal.DealTotalPrice = -totalPay;
            tempDeal.DealType = 2;
            tempDeal.DealCompany = new Company();
            tempDeal.DealCompany.CompanyName = "工资代发机构";
            tempDeal.DealInfo = _people.Count + "位" + "员工" + MonoSingletonBase<GameTimeManage>.Instance.GameDate.ToString("yy年MM月") + "工资";

            if (MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyPeoplePayAddition != 1.0f)
            {
                tempDeal.DealInfo += " 由于故事模式【" + MonoSingletonBase<StoryModeManage>.Instance.CurrStoryMode.storyModeName+ "】" + "工资x" + payAddtion;
            }

            if (TryCashOut(tempDeal))
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("全体员工工资已发放完毕！");
            }
            else
            {
                // On failure the whole month's pay is added to BackPay, and the setter runs the
                // game-over check.
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法支付全部员工工资！请尽快解决！");
                //加入拖欠工资
                BackPay += totalPay;
            }
        }
    }

    //支付欠款
    public void PayBackPay()
    {
        Deal tempDeal = new Deal();
        tempDeal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
        tempDeal.DealId = tempDeal.DealDate;
        tempDeal.DealTotalPrice = -BackPay;
        tempDeal.DealType = 2;
        tempDeal.DealCompany = new Company();
        tempDeal.DealCompany.CompanyName = "债务处理中心";
        tempDeal.DealInfo = "拖欠费用（员工工资或用电费用）";

        if (TryCashOut(tempDeal))
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("拖欠债务处理完成");
            BackPay = 0;
        }
        else
        {
            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("资金不足，无法支付拖欠费用！请尽快解决！");
            //加入拖欠工资
            BackPay = BackPay;
        }
    }

    //获取警示文本
    public string TryGetBankLoanWaringStr()
    {
        string resultStr = "贷款警示状态";
        resultStr += "\n" + "绿色-时间良好" + "\n" + "黄色-有还款时间小于30天的贷款" + "\n" + "红色：有还款时间小于10天的贷款"
            + "\n" + "深红：有还款时间小于3天的贷款" + "\n" + "请注意贷款状态！";

        return resultStr;
    }

    /// <summary>
    /// 获取所有贷款的总和（贷款本金
    /// </summary>
    /// <returns></returns>
    public float TryGetAllBankLoan()
    {
        float totalLoan = 0;

        List<BankLoanShowItem> bankLoanList = MonoSingletonBase<TradeManage>.Instance.BankLoanList;
        for (int i = 0; i < bankLoanList.Count; i++)
        {
            if (bankLoanList[i].BankLoanStatus == BankLoanShowItem.bankLoanStatusEnum.Going)
            {
                totalLoan += bankLoanList[i].Bankloan.Money;
            }
        }
        return totalLoan;
    }

    /// <summary>
    /// 设置贷款显示
    /// </summary>
    public void TrySetBankLoanShow()
    {
        List<BankLoanShowItem> bankLoanList = MonoSingletonBase<TradeManage>.Instance.BankLoanList;

        float totalLoan = 0;

        float totalPayLoan = 0;

        int warning = 0; //0绿1黄2红3深红

        for (int i = 0; i < bankLoanList.Count; i++)
        {
            if (bankLoanList[i].BankLoanStatus == BankLoanShowItem.bankLoanStatusEnum.Going)
            {
                totalLoan += bankLoanList[i].Bankloan.Money;

                totalPayLoan += bankLoanList[i].Bankloan.TryGetPrePayMoney();

                float leftDay = bankLoanList[i].TryGetLeftDay(); //剩余贷款日

                // The level only rises, so the most urgent loan decides the colour. For example,
                // loans with 25 and 8 days left give level 2, shown in red with the text "10". The
                // limits are inclusive, so exactly 3 days counts as level 3.
                if (leftDay <= 3 && warning < 3)
                {
                    warning = 3;
                }
                else if (leftDay <= 10 && warning < 2)
                {
                    warning = 2;
                }
                else if (leftDay <= 30 && warning < 1)
                {
                    warning = 1;
                }
            }
        }

        loansText.text = totalLoan.ToString("F0") + "\n" + "需还款(" + totalPayLoan.ToString("F0") + ")";

        if (warning == 0)
        {
            loansWaringImg.color = Color.green;
            loansWaringText.text = string.Empty;
        }
        else if (warning == 1)
        {
            loansWaringImg.color = Color.yellow;
            loansWaringText.text = "30";
        }
        else if (warning == 2)
        {
            loansWaringImg.color = Color.red;
            loansWaringText.text = "10";
        }
        else if (warning == 3)
        {
            loansWaringImg.color = new Color(0.8f, 0, 0);
            loansWaringText.text = "3";
        }
    }

    //投资
    public void Investment(Investment _investment)
    {
        for (int i = 0; i < InvestmentList.Count; i++)
        {
            if (InvestmentList[i].investmentName == _investment.investmentName)
            {
                InvestmentList[i].investmentNum += _investment.investmentNum;
                return;
            }
        }
        Investment investment = new Investment();
        investment.investmentName = _investment.investmentName;
        investment.investmentNum = _investment.investmentNum;
        investment.monthBaseReturn = _investment.monthBaseReturn;
        investment.returnFame = _investment.returnFame;
        investment.returnRange = _investment.returnRange;

        InvestmentList.Add(investment);
    }

    //移除
    public void RemoveInvestment(string _InvestmentName)
    {
        for (int i = 0; i < InvestmentList.Count; i++)
        {
            if (InvestmentList[i].investmentName == _InvestmentName)
            {
                InvestmentList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Overwrites monthBaseReturn on every entry with that name.
    /// </summary>
    public void ReSetInvestmentReturn(string _InvestmentName, float InvestmentReturn)
    {
        for (int i = 0; i < InvestmentList.Count; i++)
        {
            if (InvestmentList[i].investmentName == _InvestmentName)
            {
                InvestmentList[i].monthBaseReturn = InvestmentReturn;
            }
        }
    }

    /// <summary>
    /// Runs on day "10". For each holding it flips a coin between multiplying monthBaseReturn by
    /// returnRange or by its inverse. For example, a base of 100, a range of 1.2 and 3 units gives
    /// either 360 or about 250. Fame is investmentNum × returnFame and involves no randomness.
    /// </summary>
    public void SettleInvestment()
    {
        float investmentMoney = 0;
        float investmentFame = 0;

        for (int i = 0; i < InvestmentList.Count; i++)
        {
            if (InvestmentList[i].investmentNum > 0)
            {
                float realReturn = InvestmentList[i].monthBaseReturn
                    * (Random.Range(0, 1f) > 0.5 ? InvestmentList[i].returnRange : 1 / InvestmentList[i].returnRange);

                investmentMoney += realReturn * InvestmentList[i].investmentNum;
                investmentFame += InvestmentList[i].investmentNum * InvestmentList[i].returnFame;
            }
        }

        if (investmentMoney > 0)
        {
            Deal tempDeal = new Deal();
            tempDeal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
            tempDeal.DealId = tempDeal.DealDate;
            tempDeal.DealTotalPrice = investmentMoney;
            tempDeal.DealType = 2;
            tempDeal.DealCompany = new Company();
            tempDeal.DealCompany.CompanyName = "投资管理中心";
            tempDeal.DealInfo = "投资月回报";

            // The money is paid through TryCashIn so that it is logged and counted like any other
            // income.
            if (TryCashIn(tempDeal))
            {
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("投资每月所得" + investmentMoney.ToString("F0") + "已计入账户");
            }
        }


        if (investmentFame > 0)
        {
            // Fame is added directly rather than through TryFameIn, so achievement 3 does not
            // count it.
            Fame += investmentFame;

            MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("投资每月所得名望" + investmentFame.ToString("F0") + "已计入名望账户");
        }
    }

    //获取投资信息
    public string TryGetInvestmentStr()
    {
        string info = string.Empty;
        for (int i = 0; i < InvestmentList.Count; i++)
        {
            info += InvestmentList[i].investmentName + "x" + InvestmentList[i].investmentNum.ToString("F0")
                + " 投资月基础回报：" + InvestmentList[i].monthBaseReturn + "变化幅度:" + InvestmentList[i].returnRange.ToString("F2") + "\n";
        }

        return info;
    }



}
