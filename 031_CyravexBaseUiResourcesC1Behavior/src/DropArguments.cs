/*
 * Holds a drop request for the drop command: the dragged item's and target item's DataContext
 * values and where to insert relative to the target, all fixed at construction.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Base.UiResources.C1.Behaviors
{
    public class DropArguments : BindableBase
    {
        public DropArguments(object source, object target, InsertPositions insertPosition)
        {
            Source = source;
            Target = target;
            InsertPosition = insertPosition;
        }

        public InsertPositions InsertPosition
        {
            get; private set;
        }

        public object Source
        {
            get; private set;
        }

        public object Target
        {
            get; private set;
        }
    }

    /// <summary>
    /// Gives the insertion point relative to the target item: the top fifth of its height means
    /// Before, the bottom fifth means After, and the middle means Inside.
    /// </summary>
    public enum InsertPositions
    {
        Before, Inside, After
    }
}
