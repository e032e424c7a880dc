/// <summary>
/// 保存的物品市场价格
/// </summary>
[System.Serializable]
public class SaveItem
{
    public string itemName;
    public float itemPrice;
}
