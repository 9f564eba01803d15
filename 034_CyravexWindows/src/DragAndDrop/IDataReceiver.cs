/*
 * Receiver exposing a check for accepting data and a method taking it.
 */
namespace Cyravex.Windows.DragAndDrop
{
    public interface IDataReceiver
    {
        bool CanReceiveData(object data);
        void ReceiveData(object data);
    }
}
