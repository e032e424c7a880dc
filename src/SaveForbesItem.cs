/// <summary>
/// 保存的排行榜公司
/// </summary>
[System.Serializable]
public class SaveForbesItem
{
    /// <summary>
    /// Each field mirrors the ForbesShowItem property of the same name and is copied by SaveManage.
    /// </summary>
    public float allProperty;
    public string companyName;
    public float maxProperty;
    public bool isDecisioned;
    public bool isAddInvestment;
    public bool isPurchased;
    public bool isMyself;
}
