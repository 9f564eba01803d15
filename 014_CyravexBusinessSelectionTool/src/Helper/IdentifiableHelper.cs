/*
 * Reads whether an identifiable is marked as locked.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Helper
{
    public static class IdentifiableHelper
    {
        public static bool IsCurrentItemLocked(Identifiable currentItem)
        {
            if (null == currentItem)
            {
                return false;
            }

            // Only a string exactly equal to bool.TrueString ("True") counts as locked, so "true",
            // a missing property or a non-string value all give false.
            var locked = currentItem.GetProperty("Locked") as string;
            return locked != null && locked == bool.TrueString;
        }
    }
}
