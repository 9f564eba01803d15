namespace Cyravex.Business.SelectionTool.Migration
{
    /// <summary>
    /// Null checks written as calls on the object, e.g. <c>optionGroupsFact.IsNull()</c>.
    /// </summary>
    public static class NullCheckExtension
    {
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }
    }
}
