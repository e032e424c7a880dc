/*
 * Shows one bank loan as a UI row and settles it. Each game day it recomputes the days left and
 * the simple-interest payoff, and enables the pay button only after a third of the term. On the
 * due day it tries to repay automatically and marks the loan timed out when cash falls short.
 * Every status assignment relabels the row and asks PropertyManage to refresh its loan display.
 * Finish passes the row to TradeManage.RemoveBankLoan, and Timeout calls GameJudge.Judge. Bankloan
 * and StartDate must be set before Start runs, because Init and the day handler read them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class BankLoanShowItem : MonoBehaviour
{

    public Text bankNameText;
    public Text loanStartDateText;
    public Text loanMoneyText;
    public Text orderCountDownText;
    public Text preMoneyText;
    public Text nowPayMoneyText;
    public Text loanStatusText;
    public Button payButton;
    /// <summary>
    /// Loan terms read here: Bank, Money, Day as the term length in days, and InterestRate, which
    /// is charged per elapsed day on the principal.
    /// </summary>
    private BankLoan bankloan;
    /// <summary>
    /// Game date the loan began, kept as text. It is parsed with Convert.ToDateTime whenever
    /// elapsed days are needed, so it must be in a parseable format.
    /// </summary>
    private string startDate;
    private bankLoanStatusEnum bankLoanStatus;
    public BankLoan Bankloan
    {
        get
        {
            return bankloan;
        }

        set
        {
            bankloan = value;
        }
    }

    public bankLoanStatusEnum BankLoanStatus
    {
        get
        {
            return bankLoanStatus;
        }

        // Runs its side effects even when the value is unchanged. Start and OnClickPayNow rely on
        // this by assigning the status to itself.
        set
        {
            bankLoanStatus = value;
            loanStatusText.text = GetOrderStatus();
            MonoSingletonBase<PropertyManage>.Instance.TrySetBankLoanShow();
            if (BankLoanStatus == bankLoanStatusEnum.Finish)
            {
                MonoSingletonBase<TradeManage>.Instance.RemoveBankLoan(this);
            }
            else if (BankLoanStatus == bankLoanStatusEnum.Timeout)
            {
                MonoSingletonBase<GameJudge>.Instance.Judge();
            }
        }
    }

    public string StartDate
    {
        get
        {
            return startDate;
        }

        set
        {
            startDate = value;
        }
    }

    
    // Use this for initialization
    void Start()
    {
        MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange += OnGameDayChange;
        Init();
        BankLoanStatus = BankLoanStatus;
    }
    void OnDestroy()
    {
        // The clock may already be gone during scene teardown.
        if (MonoSingletonBase<GameTimeManage>.Instance != null)
        {
            MonoSingletonBase<GameTimeManage>.Instance.OnGameDayChange -= OnGameDayChange;
        }
    }
    void OnGameDayChange(float day,string dayStr)
    {
        SetShow();
        MonoSingletonBase<PropertyManage>.Instance.TrySetBankLoanShow();
    }
    private void Init()
    {
        if (Bankloan != null)
        {
            bankNameText.text = Bankloan.Bank.CompanyName;
            loanStartDateText.text = StartDate;
            loanMoneyText.text = Bankloan.Money.ToString("F0")+"元";
            preMoneyText.text = "预计还款" + Bankloan.TryGetPrePayMoney().ToString("F0");
            SetShow();
        }
    }
    void SetShow()
    {
        if (BankLoanStatus==bankLoanStatusEnum.Going)
        {
             
            DateTime startDate = Convert.ToDateTime(StartDate);
            int dayCount = (MonoSingletonBase<GameTimeManage>.Instance.GameDate - startDate).Days;
            // Still within the term. Example: with Day 30, 10 elapsed days give 10/30 ≈ 0.333 >
            // 0.33, so paying is allowed. With 9 elapsed days the ratio is 0.3 and the button
            // stays grey.
            if (Bankloan.Day - dayCount>=0)
            {

                if ((float)dayCount / Bankloan.Day > 0.33f)
                {
                    payButton.enabled = true;
                    payButton.GetComponent<Image>().color = Color.white;

                }
                else
                {
                    payButton.enabled = false;
                    payButton.GetComponent<Image>().color = Color.gray;
                }
                orderCountDownText.text = "剩余" + (Bankloan.Day - dayCount).ToString("f0")+"天";
                // Simple interest on the principal for the elapsed days. Example: Money 10000,
                // InterestRate 0.01 and 10 days give 10000 + 10000 × 0.01 × 10 = 11000.
                float payMoney = Bankloan.Money + Bankloan.Money * Bankloan.InterestRate * dayCount;

                nowPayMoneyText.text = "立即还贷需" + payMoney.ToString("F0"); 

            }
            else
            {
               // Past the due date, repayment is attempted without the player. If it fails,
               // OnClickPayNow has already shown the shortfall notice, and setting Timeout then
               // triggers GameJudge.Judge through the setter.
               if (! OnClickPayNow())
                {
                    BankLoanStatus = bankLoanStatusEnum.Timeout;
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("贷款已到期限 没有偿还能力！法院将判处");
                }
            }

        }
    }
    public string GetOrderStatus()
    {
        switch (BankLoanStatus)
        {
            case bankLoanStatusEnum.Going:
                return "正在进行";
            case bankLoanStatusEnum.Timeout:
                return "超时";
            case bankLoanStatusEnum.Finish:
                return "完成";
            case bankLoanStatusEnum.Discontinue:
                return "中止";
            default:
                return string.Empty;
        }
    }
    public void OnClickPay()
    {

        OnClickPayNow();
    }
    public bool OnClickPayNow()
    {
        // Only Going or Timeout loans can be repaid. Finish and Discontinue return false without
        // charging anything.
        if (BankLoanStatus== bankLoanStatusEnum.Going || BankLoanStatus == bankLoanStatusEnum.Timeout)
        {
            Deal deal = new Deal();
            deal.DealCompany = Bankloan.Bank;
            deal.DealDate = MonoSingletonBase<GameTimeManage>.Instance.TryGetGameDateTimeStr();
            deal.DealId = deal.DealDate;
            deal.DealInfo = "偿还贷款";
            DateTime startDate = Convert.ToDateTime(StartDate);
            int dayCount =( MonoSingletonBase<GameTimeManage>.Instance.GameDate - startDate).Days;
            float payMoney = Bankloan.Money + Bankloan.Money* Bankloan.InterestRate *dayCount;
            // A negative total marks cash leaving. TryCashOut's result chooses between finishing
            // the loan and the failure branch.
            deal.DealTotalPrice = -payMoney;
            deal.DealType = 2;
            bool isPay = MonoSingletonBase<PropertyManage>.Instance.TryCashOut(deal);
            if (isPay)
            {
                BankLoanStatus = bankLoanStatusEnum.Finish;
            }
            else
            {
                if (BankLoanStatus == bankLoanStatusEnum.Going)
                {
                    MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("流水资金不能偿还贷款" + payMoney + "元！");
                }
                if (BankLoanStatus == bankLoanStatusEnum.Timeout)
                {
                    // Reassigning Timeout reruns the setter, so every failed repayment of an
                    // overdue loan calls GameJudge.Judge again.
                    BankLoanStatus = BankLoanStatus;
                }
                return false;
            }
            SetShow();
            return isPay;
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// Days left in the term. It turns negative once the loan is overdue: Day 30 with 33 elapsed
    /// days gives -3.
    /// </summary>
    public float TryGetLeftDay()
    {
        DateTime startDate = Convert.ToDateTime(StartDate);
        int dayCount = (MonoSingletonBase<GameTimeManage>.Instance.GameDate - startDate).Days;
        return Bankloan.Day- dayCount;
    }

    public enum bankLoanStatusEnum
    {
        Going,//正在进行
        Timeout,//超时未完成
        Finish,//完成
        Discontinue//被中止
    }


}
