/*
 * Drop target reporting allowed effects for incoming data and context, and performing the drop.
 */
using System.Windows;

namespace Cyravex.Windows.DragAndDrop
{
    public interface IDropTarget
    {
        DragDropEffects GetDropEffects(IDataObject dataObject, object dataContext);
        void Drop(IDataObject dataObject, object dataContext);
    }
}
