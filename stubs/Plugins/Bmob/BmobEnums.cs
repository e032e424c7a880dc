// Stand-in for the Bmob SDK's enums (cn.bmob.enums): the comparisons a query condition makes.
namespace cn.bmob.enums
{
    public enum CompareOp
    {
        EqualTo,
        ContainedIn,
        LessThanOrEqualTo,
        GreaterThanOrEqualTo
    }
}
