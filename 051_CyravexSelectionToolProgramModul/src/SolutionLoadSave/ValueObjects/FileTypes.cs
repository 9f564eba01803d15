/*
 * Enumerates four solution file kinds: cloud, local, unknown and recent.
 */
namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects
{
	public enum FileTypes
	{
		Cloud,
		Local,
		Unknown,
		Recent
	}
}
