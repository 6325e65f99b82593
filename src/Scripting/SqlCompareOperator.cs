/*
 * Lists the comparison operators a condition can carry; Equals, at zero, is a new condition's
 * default.
 */
namespace Talrilia.DradaRex.Scripting
{
    public enum SqlCompareOperator
    {
        Equals = 0,
        NotEqual = 1,
        GreaterThan = 2,
        GreaterThanOrEquals = 3,
        LessThan = 4,
        LessThanOrEquals = 5,
        IsNull = 6,
        IsNotNull = 7
    }
}
