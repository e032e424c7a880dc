/*
 * Holds one line of a deal: item name, quantity and unit price, as serialized private fields
 * behind read-write properties.
 */
using UnityEngine;

/// <summary>
/// 交易单中的一项物品
/// </summary>
[System.Serializable]
public class DealItem
{
    //物品名
    [SerializeField] private string item;
    public string Item { get => item; set => item = value; }
    //数量
    [SerializeField] private int num;
    public int Num { get => num; set => num = value; }
    //单价
    [SerializeField] private float dealPrice;
    public float DealPrice { get => dealPrice; set => dealPrice = value; }
}
