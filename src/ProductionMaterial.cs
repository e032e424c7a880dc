/*
 * Serializable pairing of an item name with a float quantity; the empty constructor leaves both at
 * their defaults.
 */
using UnityEngine;

/// <summary>
/// 生产物料类
/// </summary>
[System.Serializable]
public class ProductionMaterial
{
    public string itemName; //物品名称
    public float itemNum; //物品数量

    public ProductionMaterial()
    {
    }

    public ProductionMaterial(string _itemName, float _itemNum)
    {
        itemName = _itemName;
        itemNum = _itemNum;
    }
}
