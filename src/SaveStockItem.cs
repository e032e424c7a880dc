/*
 * Serializable save record for one stock: company name, held and locked amounts, current, opening
 * and average prices, day and hour change lists, and status.
 */
using System.Collections.Generic;

/// <summary>
/// 保存的股票
/// </summary>
[System.Serializable]
public class SaveStockItem
{
    public string companyName;
    public float currHaveLockNum;
    public float currHaveNum;
    public float currStockPrice;
    public float openStockPrice;
    public float averagePrice;
    public float totalNum;
    public List<StockChange> stockDayChangeList;
    public List<StockChange> stockHourChangeList;
    public int stockStatus;
}
