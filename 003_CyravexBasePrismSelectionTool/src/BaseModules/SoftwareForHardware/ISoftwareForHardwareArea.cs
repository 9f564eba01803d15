/*
 * Defines a disposable area that reports the popup's close state and an object when its popup
 * closes.
 */
using System;
using Cyravex.Base.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware
{
    public interface ISoftwareForHardwareArea : IDisposable
    {
        event Action<PopupCloseStates, object> PopupClosed;
    }
}
