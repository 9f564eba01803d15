/*
 * Drag source giving allowed drag effects and payload for a data context.
 */
using System.Windows;

namespace Cyravex.Windows.DragAndDrop
{
    public interface IDragSource
    {
        DragDropEffects GetDragEffects(object dataContext);
        object GetData(object dataContext);

    }
}
