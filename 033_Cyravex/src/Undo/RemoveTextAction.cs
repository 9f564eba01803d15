/*
 * Cuts value.Length characters at the index; for example, "aXbc" with 1 and "X" gives "abc".
 */
namespace Cyravex.Undo
{
    public class RemoveTextAction : IPatchAction<string, int, string>
    {
        public string Execute(AbstractPatch<string> patch, int location, string value)
        {
            return patch.Value.Remove(location, value.Length);
        }
    }
}
