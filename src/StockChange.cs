/*
 * Serializable price snapshot: game day, opening price and closing price.
 */
using UnityEngine;
[System.Serializable]
public class StockChange
{
    public int day;
    public float openStockPrice;
    public float closeStockPrice;
}
