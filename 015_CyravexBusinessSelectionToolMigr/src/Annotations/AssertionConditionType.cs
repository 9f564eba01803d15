/*
 * Conditions an assertion can check: true, false, null or not null, valued 0 to 3.
 */
namespace Cyravex.Business.SelectionTool.Migration.Annotations
{
#pragma warning disable 1591
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,

        IS_NULL = 2,
        IS_NOT_NULL = 3
    }
#pragma warning restore 1591
}
