/*
 * Raises update progress on a handler that may be null. It turns a step with optional percentages,
 * or an exception, into ProgressEventArgs.
 */
using System;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public static class UpdateProgressEventHandlerExtension
    {
        /// <summary>
        /// The delegate's own Invoke takes ProgressEventArgs, so calls with a step or an exception
        /// bind to these extensions. A null handler returns without raising anything. A null
        /// percent leaves that value at 0.
        /// </summary>
        public static void Invoke(this UpdateProgressEventHandler handler, UpdateSteps step, double? percent, double? detailsPercent)
        {
            if (handler == null)
                return;

            var e = new ProgressEventArgs {CurrentUpdateStep = step};

            if (percent.HasValue)
                e.Percent = percent.Value;
            if (detailsPercent.HasValue)
                e.DetailPercent = detailsPercent.Value;

            handler(e);
        }

        /// <summary>
        /// Reports a step and its percent without detail progress.
        /// </summary>
        public static void Invoke(this UpdateProgressEventHandler handler, UpdateSteps step, double? percent)
        {
            Invoke(handler, step, percent, null);
        }

        /// <summary>
        /// Reports Failed with the exception; both percentages stay at 0.
        /// </summary>
        public static void Invoke(this UpdateProgressEventHandler handler, Exception exception)
        {
            if (handler == null)
                return;

            var args = new ProgressEventArgs { CurrentUpdateStep = UpdateSteps.Failed, Exception = exception };

            handler(args);
        }
    }
}
