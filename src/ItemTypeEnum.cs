/// <summary>
/// 物品类型。Saved as an integer in item and machine data; the order follows ItemManage.TryGetItemStr.
/// </summary>
public enum ItemTypeEnum
{
    BoLi,//玻璃类
    DianQi,//电气类
    FangZhi,//纺织类
    GangTie,//钢铁类
    JiuShui,//酒水类
    MuLei,//木类
    NengYuan,//能源类
    ShiPin,//食品类
    ShuiGuo,//水果类
    SuLiao,//塑料类
    Zhi,//纸类
    YunShu,//运输类
    YunShi,//陨石类
    JunGong,//军工类
    JataItem,
}
