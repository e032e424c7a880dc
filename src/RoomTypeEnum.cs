/// <summary>
/// 房间类型。The integer value indexes RoomItem.roomSpriteList and is saved, so the order is fixed.
/// </summary>
public enum RoomTypeEnum
{
    Empty,//空房间
    Locked,//未解锁
    Plant,//工作间
    UnKnow,//未知
    Warehouse,//仓库
    TransportCart,//运输车
    Dorm,//员工宿舍
    Lab,//科研中心
    Digging,//矿区
    Weapon,//武器
}
