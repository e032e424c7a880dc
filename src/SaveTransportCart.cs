/// <summary>
/// 保存的运输车
/// </summary>
[System.Serializable]
public class SaveTransportCart
{
    /// <summary>
    /// 1进货 2出货
    /// </summary>
    public int transportCartUse;
    public SavePos stayPos;
    public string carName;
    public float currMoveSpeed;
    public bool isAllowCheck;
    public bool isTaskGoing;
    public int carStatus;
    public SavePos carPos;
    /// <summary>
    /// 关联订单的ObjGuid，没有订单时为空
    /// </summary>
    public string orderShowItemGUID = string.Empty;
    public SaveWareHouse wareHouse;
}
