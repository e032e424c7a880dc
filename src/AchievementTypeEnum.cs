/// <summary>
/// 成就类型。The order follows AchievementManage.SetAchievementValue (types 1 to 7).
/// </summary>
public enum AchievementTypeEnum
{
    MaxCash,//累计入账
    CurrCash,//当前资金
    CashInDay,//单日入账
    AllCashOut,//累计出账
    CashOutDay,//单日出账
    FrameIn,//名望
    AllUnLockTech,//解锁科技
    AllPeople,//累计员工
    TradeIn,//进货
    TradeOut,//出货
}
