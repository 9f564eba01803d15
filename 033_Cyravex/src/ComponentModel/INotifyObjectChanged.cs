/*
 * Defines the kinds of object change, the handler delegate taking ObjectChangedEventArgs, and the
 * contract for raising ObjectChanged.
 */
namespace Cyravex.ComponentModel
{
    public enum ObjectChangedAction
    {
        CollectionChanged,

        ObjectChanged,

        PropertyChanged,

        Added,

        Replaced,

        Change,

        Update,

        Modified
    }

    public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);

    public interface INotifyObjectChanged
    {
        event ObjectChangedEventHandler ObjectChanged;
    }
}
