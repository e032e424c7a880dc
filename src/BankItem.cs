/*
 * Runs one bank loan offer card as a two-state timer loop. In state 0 the card shows the loan held
 * in its BankLoan and counts down WaitForReportTime. When that runs out, a one-off card destroys
 * itself and any other card moves to state 1, as it also does when the player accepts the offer
 * through OnClickReceive. State 1 blanks every field but the bank name and counts down
 * WaitForNextTime, then returns to state 0 and asks TradeManage for a fresh random loan. The
 * countdown text is written at most every 0.5 seconds, and only while TradeManage allows panel
 * refresh for 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary> 银行放贷 </summary>
[Serializable]
public class BankLoan
{
    // 贷款银行
    [SerializeField] private Company bank;
    public Company Bank { get => bank; set => bank = value; }
    //还贷时间
    [SerializeField] private int day;
    public int Day { get => day; set => day = value; }
    //贷款金额
    [SerializeField] private float money;
    public float Money { get => money; set => money = value; }
    //利息
    [SerializeField] private float interestRate;
    public float InterestRate { get => interestRate; set => interestRate = value; }

    /// <summary>
    /// Simple interest over the whole term: Money 1000, InterestRate 0.001 and Day 30 give 1000 +
    /// 1000 × 0.001 × 30 = 1030.
    /// </summary>
    public float TryGetPrePayMoney()
    {
        return Money + Money * InterestRate * Day;
    }
}

/// <summary> 银行放款Item </summary>
public class BankItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text bankNameText;//银行名字
    public Text interestRateText;//利息
    public Text countDownText;//倒计时等待投标
    public Text paymentDayText;//贷款天数
    public Text moneyText;//贷款金额
    public Text predictPayMoneyText;//预测还款金额

    [SerializeField] private BankLoan bankloan;//银行放款

    [SerializeField] private float waitForReportTime = 200f;//等待放贷时间
    public float WaitForReportTime { get => waitForReportTime; set => waitForReportTime = value; }

    //是否一次性的
    private bool isOnceTimes = false;
    public bool IsOnceTimes { get => isOnceTimes; set => isOnceTimes = value; }

    private int currState = 0;//当前状态，0显示并等待投标，1放款
    //当前状态，0显示并等待投标，1放款
    public int CurrState { get => currState; set { currState = value; if (CurrState == 1) { ClearAll(); } SetShow(); } }

    [SerializeField] private float waitForNextTime = 500f;//放贷等待时间
    public float WaitForNextTime { get => waitForNextTime; set => waitForNextTime = value; }
    public BankLoan Bankloan { get => bankloan; set => bankloan = value; }

    //计时器
    private float timer = 0;
    private float refreshTimer;
    private string showStr = string.Empty;
    void Awake()
    {
        // Awake swaps the serialized loan for a new one from TradeManage before the first frame.
        Init();
    }
    void Update()
    {
        if (CurrState == 0)//0表明等待放款
        {
            timer += Time.deltaTime;
            // The text is rebuilt each frame but only copied to countDownText by the 0.5-second
            // refresh below; with F0 a remaining 12.6 shows as 13.
            showStr = "等待确认:" + (WaitForReportTime - timer).ToString("F0");

            if (timer >= WaitForReportTime)
            {
                if (IsOnceTimes)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    // timer is reset after the state change so the next countdown starts from
                    // zero.
                    CurrState = 1;
                    timer = 0;
                }
            }
        }
        else if (CurrState == 1)
        {
            timer += Time.deltaTime;
            showStr = "等待下次放贷:" + (WaitForNextTime - timer).ToString("F0");
            if (timer >= WaitForNextTime)
            {
                CurrState = 0;
                timer = 0;
                // The setter first redraws the old loan, then Init replaces it and redraws again.
                Init();
            }
        }
        refreshTimer += Time.deltaTime;
        if (refreshTimer > 0.5f)
        {
            refreshTimer = 0f;
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(5))
            {
                countDownText.text = showStr;
            }
        }
    }

    //倒计时循环0.5秒
    IEnumerator UpdateTimeDown()
    {
        while (true)
        {
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(5))
            {
                countDownText.text = showStr;
            }
            yield return GameManage.waitFor05Seconds;
        }
    }

    private void ClearAll()
    {
    }
    //初始化
    private void Init()
    {
        if (Bankloan != null)
        {
            // The current loan is passed in and the returned loan replaces it; with no loan
            // assigned the card keeps whatever its fields showed.
            Bankloan = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomBankLoan(Bankloan);
            SetShow();
        }
    }
    //显示设置
    private void SetShow()
    {
        if (CurrState == 0)
        {
            if (Bankloan != null)
            {
                bankNameText.text = Bankloan.Bank.CompanyName;
                interestRateText.text = "利率\n" + Bankloan.InterestRate.ToString("F4");
                paymentDayText.text = Bankloan.Day.ToString("F0") + "天";
                moneyText.text = "金额" + Bankloan.Money.ToString("F0");
                // Same formula as TryGetPrePayMoney, shown with two decimals.
                float payMoney = Bankloan.Money + Bankloan.Money * Bankloan.InterestRate * Bankloan.Day;
                predictPayMoneyText.text = "预计还款" + payMoney.ToString("F2");
            }
        }
        else
        {
            // State 1 still reads Bankloan.Bank, so a loan must be assigned before the card leaves
            // state 0.
            bankNameText.text = Bankloan.Bank.CompanyName;
            interestRateText.text = string.Empty;
            paymentDayText.text = string.Empty;
            moneyText.text = string.Empty;
            predictPayMoneyText.text = string.Empty;
        }


    }

    public void OnClick()
    {
        // The click is handed to TradeManage together with this card.
        MonoSingletonBase<TradeManage>.Instance.OnClickBankItem(this);
    }
    public void OnClickReceive()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        //点击了领取
        CurrState = 1;
        timer = 0;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // An empty info string shows no tooltip; releasing the pointer hides the tooltip either
        // way.
        string str = bankloan.Bank.TryGetCompanyInfo();
        if (str != string.Empty)
        {
            MonoSingletonBase<TooltipPanel>.Instance.ShowTooltip(str, this.transform.position, 0.2f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MonoSingletonBase<TooltipPanel>.Instance.IsShowPanel = false;
    }
}
