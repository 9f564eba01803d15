/*
 * A contract for setting the status text and raising an event with each new status string.
 */
using System;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public interface IStatusService
    {
        #region Events

        event Action<string> StatusTextChanged;

        #endregion Events

        #region Methods

        void SetStatusText(string statusText);

        #endregion Methods
    }
}
