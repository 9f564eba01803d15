/*
 * Lists the project file actions. Open, being first, is the default value.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public enum ProjectActions
    {
        Open,
        Save,
        SaveAs
    }
}
