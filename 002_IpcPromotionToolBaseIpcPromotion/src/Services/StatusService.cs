/*
 * Passes status text to subscribers of StatusTextChanged; if nothing is subscribed, SetStatusText
 * does nothing.
 */
using System;

namespace IpcPromotionTool.Base.IpcPromotionTool.Services
{
    public class StatusService : IStatusService
    {
        public void SetStatusText(string statusText)
        {
            if (StatusTextChanged != null)
                StatusTextChanged(statusText);
        }

        public event Action<string> StatusTextChanged;
    }
}
