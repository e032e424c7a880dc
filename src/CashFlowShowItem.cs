/*
 * Shows one past deal as a cash flow row: company name, date and total price rounded to whole
 * units. The deal must be assigned before Start, because the labels are filled only once there.
 * Clicking hands the deal to TradeManage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashFlowShowItem : MonoBehaviour
{
    public Text companyNameText;

    public Text dealDateText;

    public Text dealTotalPriceText;

    private Deal deal;

    public Text CompanyNameText
    {
        get
        {
            return companyNameText;
        }
        set
        {
            companyNameText = value;
        }
    }

    public Text DealDateText
    {
        get
        {
            return dealDateText;
        }
        set
        {
            dealDateText = value;
        }
    }

    public Text DealTotalPriceText
    {
        get
        {
            return dealTotalPriceText;
        }
        set
        {
            dealTotalPriceText = value;
        }
    }

    public Deal Deal
    {
        get
        {
            return deal;
        }
        set
        {
            deal = value;
        }
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // With no deal the labels keep their prefab text; a deal here must also have a
        // DealCompany.
        if (deal != null)
        {
            companyNameText.text = deal.DealCompany.CompanyName;
            dealDateText.text = deal.DealDate;
            dealTotalPriceText.text = deal.DealTotalPrice.ToString("F0");
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<TradeManage>.Instance.OnClickCashFlowItem(deal);
    }
}
