/*
 * Enumerates four solution file operations: open, save, save as and close.
 */
namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects
{
	public enum LoadSaveActions
	{
		Open,
		Save,
		SaveAs,
		Close
	}
}
