/*
 * Tracks update progress by listening to the update service's UpdateProgress event from
 * construction on. It records the current step, whether the run is still below 100 percent, and
 * the last step that reached 100 percent.
 */
using Cyravex.SelectionTool.Platform.Siemens.Update;

namespace Cyravex.SelectionTool.Program.Modules.Options.Core
{
    internal class UpdateProgressState : IUpdateProgressState
    {
        public UpdateProgressState(IUpdateService updateService)
        {
            LastCompletedStep = UpdateSteps.Nothing;
            updateService.UpdateProgress += OnUpdateProgress;
        }

        public UpdateSteps CurrentStep { get; private set; }

        public bool IsUpdateCheckRunning { get; set; }

        public UpdateSteps LastCompletedStep { get; private set; }

        private void OnUpdateProgress(ProgressEventArgs args)
        {
            CurrentStep = args.CurrentUpdateStep;
            IsUpdateCheckRunning = args.Percent < 100;
            if (args.Percent >= 100)
            {
                LastCompletedStep = args.CurrentUpdateStep;
            }

            // A Checking event below 100 percent clears LastCompletedStep, so an earlier run's
            // result is not kept once a new check starts.
            if (args.CurrentUpdateStep == UpdateSteps.Checking && args.Percent < 100)
            {
                LastCompletedStep = UpdateSteps.Nothing;
            }
        }
    }
}
