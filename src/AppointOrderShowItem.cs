/*
 * Shows one randomly generated trade offer from a company and cycles it between two timed states.
 * In state 0 the offer is visible while WaitForReportTime counts down; at expiry the entry
 * destroys itself when IsOnceTimes is set, or else moves to state 1. State 1 clears the company
 * and item lists and counts down WaitForNextCompanyTime, then Init draws a new company. Update
 * rebuilds the countdown string every frame, but UpdateCountDown writes it to the label only about
 * twice a second and only when TradeManage allows panel 1 to refresh. Clicking passes this entry
 * to TradeManage, and OnClickReceive jumps straight to the waiting state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AppointOrderShowItem : MonoBehaviour
{
    public Text appointCompanyText;

    public Text appointOrderItemDetailText;

    public Text appointOrderType;

    public Text countDownText;

    /// <summary>
    /// Seconds the offer stays in state 0 before it expires; serialized so it can be tuned in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private float waitForReportTime = 200f;

    /// <summary>
    /// Seconds spent empty in state 1 before Init draws the next company.
    /// </summary>
    [SerializeField]
    private float waitForNextCompanyTime = 500f;

    private Company company;

    /// <summary>
    /// When true, expiry in state 0 destroys the GameObject instead of cycling; Init resets it to
    /// false each time it gets a company.
    /// </summary>
    private bool isOnceTimes;

    /// <summary>
    /// 0 means the offer is shown and counting down, 1 means empty and waiting; Update and SetShow
    /// handle no other values.
    /// </summary>
    private int currState;

    /// <summary>
    /// Elapsed seconds in the current state; the setter does not reset it, so each state change in
    /// this class zeroes it separately.
    /// </summary>
    private float timer;

    /// <summary>
    /// Accumulator that throttles label writes to one per half second.
    /// </summary>
    private float countDownTimer;

    /// <summary>
    /// Filled only for LowRelation companies, with at most one item per Init.
    /// </summary>
    private List<DealItem> dealSupplyItems = new List<DealItem>();

    /// <summary>
    /// Filled only for HighRelation companies.
    /// </summary>
    private List<DealItem> dealPurchaseItems = new List<DealItem>();

    private string countDownShowStr = string.Empty;

    public List<DealItem> DealSupplyItems
    {
        get
        {
            return dealSupplyItems;
        }
        set
        {
            dealSupplyItems = value;
        }
    }

    public List<DealItem> DealPurchaseItems
    {
        get
        {
            return dealPurchaseItems;
        }
        set
        {
            dealPurchaseItems = value;
        }
    }

    public Company Company
    {
        get
        {
            return company;
        }
        set
        {
            company = value;
        }
    }

    public float WaitForReportTime
    {
        get
        {
            return waitForReportTime;
        }
        set
        {
            waitForReportTime = value;
        }
    }

    public float WaitForNextCompanyTime
    {
        get
        {
            return waitForNextCompanyTime;
        }
        set
        {
            waitForNextCompanyTime = value;
        }
    }

    public bool IsOnceTimes
    {
        get
        {
            return isOnceTimes;
        }
        set
        {
            isOnceTimes = value;
        }
    }

    /// <summary>
    /// Every assignment refreshes the labels through SetShow, and entering state 1 also drops the
    /// company and replaces both lists with empty ones.
    /// </summary>
    public int CurrState
    {
        get
        {
            return currState;
        }
        set
        {
            currState = value;
            if (CurrState == 1)
            {
                ClearAll();
            }
            SetShow();
        }
    }

    private void Start()
    {
        Init(0);
    }

    private void Update()
    {
        if (CurrState == 0)
        {
            timer += Time.deltaTime;
            // For example, WaitForReportTime 200 and timer 12.4 show 188, because F0 rounds to
            // whole seconds.
            countDownShowStr = "等待确认任务:" + (WaitForReportTime - timer).ToString("F0");
            if (timer >= WaitForReportTime)
            {
                if (IsOnceTimes)
                {
                    Destroy(gameObject);
                }
                else
                {
                    // The setter clears the offer and blanks the labels; zeroing the timer starts
                    // the waiting countdown from full.
                    CurrState = 1;
                    timer = 0f;
                }
            }
        }
        else if (CurrState == 1)
        {
            timer += Time.deltaTime;
            countDownShowStr = "等待任务机会:" + (WaitForNextCompanyTime - timer).ToString("F0");
            if (timer >= WaitForNextCompanyTime)
            {
                CurrState = 0;
                timer = 0f;
                // Init runs after the state is already 0 so its SetShow call displays the new
                // offer; if no company is returned the labels stay blank and state 0 simply counts
                // down again.
                Init(0);
            }
        }
        UpdateCountDown();
    }

    /// <summary>
    /// The string keeps changing every frame, but the label is updated only after more than 0.5 s
    /// has built up and only when panel 1 may refresh.
    /// </summary>
    private void UpdateCountDown()
    {
        countDownTimer += Time.deltaTime;
        if (countDownTimer > 0.5f)
        {
            countDownTimer = 0f;
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(1))
            {
                countDownText.text = countDownShowStr;
            }
        }
    }

    private IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (MonoSingletonBase<TradeManage>.Instance.isAllowRefreshPanel(1))
            {
                countDownText.text = countDownShowStr;
            }
            yield return GameManage.waitFor05Seconds;
        }
    }

    private void ClearAll()
    {
        Company = null;
        DealSupplyItems = new List<DealItem>();
        DealPurchaseItems = new List<DealItem>();
    }

    /// <summary>
    /// Items are appended to the current lists, so they are expected to be empty here, as they are
    /// at Start and after ClearAll.
    /// </summary>
    private void Init(int RelationType)
    {
        Company = MonoSingletonBase<TradeManage>.Instance.TryCreateRandomCompany(CompanyRelationTypeEnum.LowRelation);
        if (Company == null)
        {
            return;
        }
        IsOnceTimes = false;
        // Each item the company purchases is included on a coin flip, since Random.Range(0, 2)
        // above 1 holds about half the time.
        if (Company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
        {
            for (int i = 0; i < Company.CompanyPurchase.Count; i++)
            {
                if (UnityEngine.Random.Range(0f, 2f) > 1f)
                {
                    DealItem dealItem = new DealItem();
                    dealItem.Item = Company.CompanyPurchase[i];
                    // Integer Range excludes the upper bound, so the quantity runs from 500 up to
                    // 3999 + DealMaxNum.
                    dealItem.Num = UnityEngine.Random.Range(500, (int)(4000f + MonoSingletonBase<TradeDetailManage>.Instance.DealMaxNum));
                    Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(Company.CompanyPurchase[i]);
                    // Discount is CompanyRelation/100 times 10% of market value; for relation 50
                    // and market value 200 the price is 200 - 0.5 × 200 × 0.1 = 190.
                    dealItem.DealPrice = item.MarketValue - (float)(Company.CompanyRelation / 100f * item.MarketValue * 0.1);
                    DealPurchaseItems.Add(dealItem);
                }
            }
            // If no item won its flip, the first purchase item is forced in so the order is never
            // empty; this needs CompanyPurchase to hold at least one entry and uses a fixed
            // 500–3999 quantity.
            if (DealPurchaseItems.Count <= 0)
            {
                DealItem dealItem = new DealItem();
                dealItem.Item = Company.CompanyPurchase[0];
                dealItem.Num = UnityEngine.Random.Range(500, 4000);
                Item item = MonoSingletonBase<ItemManage>.Instance.TryGetItem(Company.CompanyPurchase[0]);
                dealItem.DealPrice = item.MarketValue - (float)(Company.CompanyRelation / 100f * item.MarketValue * 0.1);
                DealPurchaseItems.Add(dealItem);
            }
        }
        else if (Company.CompanyRelationType == CompanyRelationTypeEnum.LowRelation)
        {
            // One item is then chosen at random among all items open to the market as Supply; with
            // none, no supply item is added.
            List<Item> list = MonoSingletonBase<GameManage>.Instance.itemClassList.FindAll(x => x.OpenToMarketType == OpenToMarketTypeEnum.Supply);
            if (list != null && list.Count > 0)
            {
                DealItem dealItem = new DealItem();
                Item item = list[UnityEngine.Random.Range(0, list.Count)];
                dealItem.Item = item.ItemName;
                float cash = MonoSingletonBase<PropertyManage>.Instance.Cash;
                // Quantity base scales with cash: at most 1,000,000 gives 1000, at least 1e8 gives
                // 100000, otherwise cash/1000, so 5,000,000 gives 5000; the quantity is then drawn
                // from [base, 3 × base).
                int baseNum = (cash <= 1000000f) ? 1000 : ((!(cash >= 1E+08f)) ? ((int)(cash / 1000f)) : 100000);
                dealItem.Num = UnityEngine.Random.Range(baseNum, baseNum * 3);
                float itemPriceRate = MonoSingletonBase<PatentManage>.Instance.GetItemPriceRate(item.ItemType);
                float brandRate = MonoSingletonBase<BrandManage>.Instance.TryGetBradeItemPriceRate(item.ItemName);
                // Unit value applies both the brand and the patent price multipliers to the market
                // value.
                float unitValue = item.MarketValue * brandRate * itemPriceRate;
                // Markup ceiling falls as unit value rises: below 10 gives 2, 10 to under 50 gives
                // 1.8, 50 to under 100 gives 1.5, 100 or more gives 1.2; a unit value of 30
                // therefore sells for 33 to 54.
                float max = (unitValue < 100f) ? ((unitValue < 50f || unitValue >= 100f) ? ((unitValue < 10f || unitValue >= 50f) ? ((unitValue >= 10f) ? 1.2f : 2f) : 1.8f) : 1.5f) : 1.2f;
                dealItem.DealPrice = unitValue * UnityEngine.Random.Range(1.1f, max);
                DealSupplyItems.Add(dealItem);
            }
        }
        SetShow();
    }

    /// <summary>
    /// In state 0 with a company it shows the name, a type label and the first item as name x
    /// count, adding "..." when more items follow; HighRelation reads the purchase list and others
    /// the supply list, and any other state blanks all three labels.
    /// </summary>
    private void SetShow()
    {
        if (CurrState == 0)
        {
            if (Company != null)
            {
                appointCompanyText.text = Company.CompanyName;
                if (Company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
                {
                    appointOrderType.text = "供";
                    if (DealPurchaseItems.Count > 0)
                    {
                        string text = DealPurchaseItems[0].Item + "x" + DealPurchaseItems[0].Num;
                        if (DealPurchaseItems.Count > 1)
                        {
                            text += "...";
                        }
                        appointOrderItemDetailText.text = text;
                    }
                }
                else
                {
                    appointOrderType.text = "采";
                    if (DealSupplyItems.Count > 0)
                    {
                        string text = DealSupplyItems[0].Item + "x" + DealSupplyItems[0].Num;
                        if (DealSupplyItems.Count > 1)
                        {
                            text += "...";
                        }
                        appointOrderItemDetailText.text = text;
                    }
                }
            }
        }
        else
        {
            appointCompanyText.text = string.Empty;
            appointOrderType.text = string.Empty;
            appointOrderItemDetailText.text = string.Empty;
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        MonoSingletonBase<TradeManage>.Instance.OnClickAppointOrderItem(this);
    }

    /// <summary>
    /// Sums price × quantity over the active list and negates the sum for HighRelation; for example
    /// 190 × 600 plus 50 × 1000 gives -164000, and it returns 0 with no company.
    /// </summary>
    public float TryGetOrderTotalPrice()
    {
        float totalPrice = 0f;
        if (Company != null)
        {
            if (Company.CompanyRelationType == CompanyRelationTypeEnum.HighRelation)
            {
                for (int i = 0; i < DealPurchaseItems.Count; i++)
                {
                    totalPrice += DealPurchaseItems[i].DealPrice * DealPurchaseItems[i].Num;
                }
                totalPrice = -totalPrice;
            }
            else
            {
                for (int j = 0; j < DealSupplyItems.Count; j++)
                {
                    totalPrice += DealSupplyItems[j].DealPrice * DealSupplyItems[j].Num;
                }
            }
        }
        return totalPrice;
    }

    /// <summary>
    /// Moving to state 1 discards the current offer and restarts the wait for the next company.
    /// </summary>
    public void OnClickReceive()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        CurrState = 1;
        timer = 0f;
    }
}
