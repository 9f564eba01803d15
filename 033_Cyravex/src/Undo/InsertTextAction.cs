/*
 * Returns a new string with the value inserted at the given character index.
 */
namespace Cyravex.Undo
{
    public class InsertTextAction : IPatchAction<string, int, string>
    {
        public string Execute(AbstractPatch<string> patch, int location, string value)
        {
            return patch.Value.Insert(location, value);
        }
    }
}
