namespace Cyravex.Windows.Clipboard
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The application's clipboard. Objects of the application (copied graphs, tables of the
    /// <see cref="ClipboardFormat.Local"/> format) are kept inside the application; text, csv, named
    /// formats and images go to the system clipboard. Whatever is set last is what is read.
    /// </summary>
    public class ClipboardService : IClipboard
    {
        private object _localData;

        public bool ExistsData
        {
            get { return _localData != null || System.Windows.Clipboard.ContainsText(); }
        }

        public object GetData()
        {
            return _localData ?? GetText();
        }

        /// <summary>
        /// The object kept in the application if it is a <typeparamref name="T"/>; a string also
        /// comes from the text of the system clipboard. Otherwise the default of T.
        /// </summary>
        public T GetData<T>()
        {
            if (_localData is T)
            {
                return (T)_localData;
            }
            if (_localData == null && typeof(T) == typeof(string))
            {
                return (T)(object)GetText();
            }
            return default(T);
        }

        public void SetData(ClipboardFormat format, object data)
        {
            switch (format)
            {
                case ClipboardFormat.Local:
                    _localData = data;
                    break;
                case ClipboardFormat.Csv:
                    SetData(DataFormats.CommaSeparatedValue, data);
                    break;
                case ClipboardFormat.Text:
                    _localData = null;
                    System.Windows.Clipboard.SetText(Convert.ToString(data));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }

        public void SetData(string format, object obj)
        {
            _localData = null;
            System.Windows.Clipboard.SetData(format, obj);
        }

        public void SetData<T>(T obj)
        {
            _localData = obj;
        }

        /// <summary>
        /// A bitmap is put as it is; an element is rendered at 96 dpi.
        /// </summary>
        public void SetImage(object element)
        {
            _localData = null;
            var bitmap = element as BitmapSource;
            if (bitmap != null)
            {
                System.Windows.Clipboard.SetImage(bitmap);
                return;
            }
            ClipboardHelper.SetImage((FrameworkElement)element, 96, 96, PixelFormats.Pbgra32);
        }

        private static string GetText()
        {
            return System.Windows.Clipboard.ContainsText() ? System.Windows.Clipboard.GetText() : null;
        }
    }
}
