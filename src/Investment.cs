/// <summary>
/// 投资项目
/// </summary>
[System.Serializable]
public class Investment
{
    public string investmentName;
    public float investmentNum;
    /// <summary>
    /// 月基础回报
    /// </summary>
    public float monthBaseReturn;
    /// <summary>
    /// 波动幅度, never 0: the monthly return is multiplied or divided by it.
    /// </summary>
    public float returnRange = 1;
    /// <summary>
    /// 名望回报
    /// </summary>
    public float returnFame;
}
