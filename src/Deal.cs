using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交易记录。DealTotalPrice is negative for money paid out and positive for money received.
/// </summary>
[System.Serializable]
public class Deal
{
    [SerializeField] private string dealId;
    public string DealId { get => dealId; set => dealId = value; }
    [SerializeField] private string dealDate;
    public string DealDate { get => dealDate; set => dealDate = value; }
    [SerializeField] private float dealTotalPrice;
    public float DealTotalPrice { get => dealTotalPrice; set => dealTotalPrice = value; }
    //1贸易 2其它
    [SerializeField] private int dealType;
    public int DealType { get => dealType; set => dealType = value; }
    [SerializeField] private Company dealCompany;
    public Company DealCompany { get => dealCompany; set => dealCompany = value; }
    // Starts empty: TryCashOut and TryCashIn look for "违约" and "银行" in it.
    [SerializeField] private string dealInfo = string.Empty;
    public string DealInfo { get => dealInfo; set => dealInfo = value; }
    [SerializeField] private List<DealItem> dealItems;
    public List<DealItem> DealItems { get => dealItems; set => dealItems = value; }

    /// <summary>
    /// 交易物品总数
    /// </summary>
    public float TryGetNum()
    {
        float num = 0;
        if (DealItems != null)
        {
            for (int i = 0; i < DealItems.Count; i++)
            {
                num += DealItems[i].Num;
            }
        }
        return num;
    }

    public static class DealOrderTypeEnum
    {
        public const int Pay = 2;
    }
}
