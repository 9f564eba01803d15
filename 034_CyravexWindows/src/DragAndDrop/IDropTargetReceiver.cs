/*
 * Events for a completed drop and for deciding whether a drop is allowed.
 */
using System;

namespace Cyravex.Windows.DragAndDrop
{
    public interface IDropTargetReceiver
    {
        event Action<object, object> SenderHasDropped;
        event Func<object, object, bool> AllowDrop;
    }
}
