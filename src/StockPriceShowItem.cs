/*
 * One bar row in the stock price chart. StockManage instantiates it and sets its text, prices and
 * MaxCash, and its Start then draws fill images scaled against MaxCash. There are three layouts: a
 * trade record when StockAdditionInfo is set, a single open bar when CloseStockCash is negative,
 * and an open/close pair otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StockPriceShowItem : MonoBehaviour
{
    /// <summary>
    /// 信息文本
    /// </summary>
    public Text itemInfoText;
    /// <summary>
    /// 开市价文本
    /// </summary>
    public Text openStockText;
    /// <summary>
    /// 开市价填充
    /// </summary>
    public Image openStockfillImg;
    /// <summary>
    /// 收市价文本
    /// </summary>
    public Text closeStockText;
    /// <summary>
    /// 收市价填充
    /// </summary>
    public Image closeStockfillImg;
    /// <summary>
    /// 股票价格显示的信息
    /// </summary>
    private string stockShowInfo;
    /// <summary>
    /// 开市价格
    /// </summary>
    private float openStockCash;
    /// <summary>
    /// 收市价格
    /// </summary>
    private float closeStockCash;
    /// <summary>
    /// 改股票的最高价格
    /// </summary>
    private float maxCash;
    /// <summary>
    /// 额外的股票价格显示的信息
    /// </summary>
    private string stockAdditionInfo;

    /// <summary>
    /// 股票价格显示的信息
    /// </summary>
    public string StockShowInfo
    {
        get
        {
            return stockShowInfo;
        }

        set
        {
            stockShowInfo = value;
        }
    }

    /// <summary>
    /// 开市价格
    /// </summary>
    public float OpenStockCash
    {
        get
        {
            return openStockCash;
        }

        set
        {
            openStockCash = value;
        }
    }

    /// <summary>
    /// 收市价格
    /// </summary>
    public float CloseStockCash
    {
        get
        {
            return closeStockCash;
        }

        set
        {
            closeStockCash = value;
        }
    }

    /// <summary>
    /// 改股票的最高价格
    /// </summary>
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

    /// <summary>
    /// 额外的股票价格显示的信息
    /// </summary>
    public string StockAdditionInfo
    {
        get
        {
            return stockAdditionInfo;
        }

        set
        {
            stockAdditionInfo = value;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Drawing waits for Start so the values set right after Instantiate are in place; changing
        // a property later does not redraw.
        SetShow();
    }

    /// <summary>
    /// 设置显示
    /// </summary>
    private void SetShow()
    {
        itemInfoText.text = StockShowInfo;
        // Fill is price over MaxCash, so 8 against 20 fills 0.4; Unity clamps fillAmount to 0..1,
        // so a price above MaxCash shows a full bar.
        openStockfillImg.fillAmount = OpenStockCash / MaxCash;

        // For trade records the bar color comes from the buy or sell word in the text: green for a
        // buy, red for a sell.
        if (StockAdditionInfo != null && StockAdditionInfo != string.Empty)
        {
            openStockText.text = StockAdditionInfo + " 价格" + OpenStockCash.ToString("F3");
            if (StockAdditionInfo.Contains("购入"))
            {
                openStockfillImg.color = Color.green;
            }
            else if (StockAdditionInfo.Contains("卖出"))
            {
                openStockfillImg.color = Color.red;
            }
        }
        else if (CloseStockCash < 0)
        {
            // With a negative close, the close text and fill keep whatever the prefab holds.
            openStockText.text = OpenStockCash.ToString("F3");
        }
        else
        {
            openStockText.text = "开盘价:" + OpenStockCash.ToString("F3");
            closeStockText.text = "收盘价:" + CloseStockCash.ToString("F3");
            closeStockfillImg.fillAmount = CloseStockCash / MaxCash;
            // Red when the close is above the open, green when below; equal prices keep the
            // prefab's color.
            if (CloseStockCash>OpenStockCash)
            {
                closeStockfillImg.color = Color.red;
            }
            else if (CloseStockCash < OpenStockCash)
            {
                closeStockfillImg.color =Color.green;
            }
        }
    }
}
