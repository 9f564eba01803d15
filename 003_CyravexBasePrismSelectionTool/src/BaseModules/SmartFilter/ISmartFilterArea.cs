/*
 * Defines a disposable smart filter area that reports when its popup closes.
 */
using System;
using Cyravex.Base.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter
{
    public interface ISmartFilterArea : IDisposable
    {
        event Action<PopupCloseStates, object> PopupClosed;
    }
}
