/*
 * Clipboard abstraction that checks for data, reads it untyped or typed, and stores data by
 * format, type or image.
 */
namespace Cyravex.Windows.Clipboard
{
    public interface IClipboard
    {
        bool ExistsData { get; }
        object GetData();
        T GetData<T>();
        void SetData(ClipboardFormat format, object data);
        void SetData(string format, object obj);
        void SetData<T>(T obj);
        void SetImage(object element);
    }
}
