/*
 * Exposes read-only update progress: the current step, the last completed step, and whether a
 * check is running.
 */
using Cyravex.SelectionTool.Platform.Siemens.Update;

namespace Cyravex.SelectionTool.Program.Modules.Options.Core
{
	internal interface IUpdateProgressState
	{
		UpdateSteps CurrentStep { get; }

		bool IsUpdateCheckRunning { get; }

		UpdateSteps LastCompletedStep { get; }
	}
}
