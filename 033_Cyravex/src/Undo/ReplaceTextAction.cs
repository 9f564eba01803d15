/*
 * Replaces every occurrence of the old text with the new text, wherever it appears.
 */
namespace Cyravex.Undo
{
    public class ReplaceTextAction : IPatchReplaceAction<string, string, string>
    {
        public string Execute(AbstractPatch<string> patch, string location, string oldValue, string newValue)
        {
            return patch.Value.Replace(oldValue, newValue);
        }
    }
}
