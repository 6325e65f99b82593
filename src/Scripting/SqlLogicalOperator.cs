/*
 * Chooses how one condition joins the next; And, at zero, is the default.
 */
namespace Talrilia.DradaRex.Scripting
{
    public enum SqlLogicalOperator
    {
        And = 0,
        Or = 1
    }
}
