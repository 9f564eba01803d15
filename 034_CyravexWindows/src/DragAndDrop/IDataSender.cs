/*
 * Sender exposing its data and a flag telling whether any is present.
 */
namespace Cyravex.Windows.DragAndDrop
{
    public interface IDataSender
    {
        bool HasData { get; }
        object Data { get; }
    }
}
