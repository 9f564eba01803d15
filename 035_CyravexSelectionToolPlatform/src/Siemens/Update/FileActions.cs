/*
 * Kinds of change to a file: added, removed or modified.
 */
namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public enum FileActions
    {
        Add,

        Remove,

        Modified
    }
}
