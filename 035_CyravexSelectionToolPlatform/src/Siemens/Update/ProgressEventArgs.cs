/*
 * Carries one update progress report. Its setters are internal, so only code in this assembly,
 * such as the handler extensions, fills it.
 */
using System;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    public class ProgressEventArgs : EventArgs
    {
        #region Properties

        public UpdateSteps CurrentUpdateStep { get; internal set; }

        public double DetailPercent { get; internal set; }

        public Exception Exception { get; internal set; }

        public double Percent { get; internal set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// A Failed report shows the step and the exception message, and the message part is empty
        /// when Exception is null. Every other step shows both percentages.
        /// </summary>
        public override string ToString()
        {
            return CurrentUpdateStep != UpdateSteps.Failed
                ? string.Format("Step: {0} | Percent: {1}% | DetailPercent: {2}%", CurrentUpdateStep, Percent, DetailPercent)
                : string.Format("Step: {0} | Error: {1}", CurrentUpdateStep, Exception?.Message);
        }

        #endregion Public Methods
    }
}
