/*
 * Draws one row of a cash summary, with trade and other income, trade and other spending, and
 * trade profit, each shown as a labelled whole number and as a fill bar scaled by MaxCash. SetShow
 * runs only once from Start, so every value must be set before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashstatisticsItem : MonoBehaviour
{
    public Text itemInfoText;

    public Text tradeCashInText;

    public Image tradeCashInfillImg;

    public Text tradeOtherInText;

    public Image tradeOtherInfillImg;

    public Text tradeCashOutText;

    public Image tradeCashOutfillImg;

    public Text tradeOtherOutText;

    public Image tradeOtherOutfillImg;

    public Text tradeProfitText;

    public Image tradeProfitTfillImg;

    private string itemInfo;

    private float tradeInCash;

    private float tradeOtherInCash;

    private float tradeOutCash;

    private float tradeOtherOutCash;

    /// <summary>
    /// Shared denominator for all five bars, so amounts must fall within 0..MaxCash to fill between
    /// empty and full.
    /// </summary>
    private float maxCash;

    public float TradeInCash
    {
        get
        {
            return tradeInCash;
        }
        set
        {
            tradeInCash = value;
        }
    }

    public float TradeOtherInCash
    {
        get
        {
            return tradeOtherInCash;
        }
        set
        {
            tradeOtherInCash = value;
        }
    }

    public float TradeOutCash
    {
        get
        {
            return tradeOutCash;
        }
        set
        {
            tradeOutCash = value;
        }
    }

    public float TradeOtherOutCash
    {
        get
        {
            return tradeOtherOutCash;
        }
        set
        {
            tradeOtherOutCash = value;
        }
    }

    public string ItemInfo
    {
        get
        {
            return itemInfo;
        }
        set
        {
            itemInfo = value;
        }
    }

    public float MaxCash
    {
        get
        {
            return maxCash;
        }
        set
        {
            maxCash = value;
        }
    }

    private void Start()
    {
        SetShow();
    }

    private void SetShow()
    {
        itemInfoText.text = ItemInfo;
        tradeCashInText.text = "贸易收入" + TradeInCash.ToString("F0");
        // For example, TradeInCash 3000 with MaxCash 12000 fills a quarter of the bar.
        tradeCashInfillImg.fillAmount = TradeInCash / MaxCash;
        tradeOtherInText.text = "其他收入" + TradeOtherInCash.ToString("F0");
        tradeOtherInfillImg.fillAmount = TradeOtherInCash / MaxCash;
        tradeCashOutText.text = "贸易支出" + TradeOutCash.ToString("F0");
        tradeCashOutfillImg.fillAmount = TradeOutCash / MaxCash;
        tradeOtherOutText.text = "其他支出" + TradeOtherOutCash.ToString("F0");
        tradeOtherOutfillImg.fillAmount = TradeOtherOutCash / MaxCash;
        // Profit counts only trade income minus trade spending; the other income and spending are
        // left out.
        tradeProfitText.text = "贸易盈利" + (TradeInCash - TradeOutCash).ToString("F0");
        // The bar uses the absolute profit so a loss still draws: income 2000 and spending 5000
        // give -3000, a quarter bar at MaxCash 12000.
        tradeProfitTfillImg.fillAmount = Mathf.Abs(TradeInCash - TradeOutCash) / maxCash;
        // Only a loss recolours the bar to red; a profit keeps whatever colour the image already
        // has.
        if (TradeInCash - TradeOutCash < 0f)
        {
            tradeProfitTfillImg.color = Color.red;
        }
    }
}
