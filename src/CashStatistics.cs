/// <summary>
/// 一天的资金统计，支出记为正数
/// </summary>
[System.Serializable]
public class CashStatistics
{
    /// <summary>
    /// The game day these four totals belong to.
    /// </summary>
    public int day;
    public float tradeInCash;
    public float tradeOtherInCash;
    public float tradeOutCash;
    public float tradeOtherOutCash;
}
