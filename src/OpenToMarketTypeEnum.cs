/// <summary>
/// 物品开放市场类型：0不交易 1只进货 2只出货
/// </summary>
public static class OpenToMarketTypeEnum
{
    public const int None = 0;
    public const int Purchase = 1;
    public const int Supply = 2;
}
