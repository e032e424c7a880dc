/// <summary>
/// 公司交易类型，Company.CompanyRelationType is an int: 1供货商 2采购商
/// </summary>
public static class CompanyRelationTypeEnum
{
    public const int HighRelation = 1;
    public const int LowRelation = 2;
}
