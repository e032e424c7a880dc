/// <summary>
/// 缓存箱类型，CacheBox.CacheBoxType is an int: 1缓存箱 2取货箱 3放货箱
/// </summary>
public static class CacheBoxTypeEnum
{
    public const int InCacheBox = 1;
    public const int OutCacheBox = 2;
}
