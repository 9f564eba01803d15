namespace Cyravex.Windows.Clipboard
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Puts text and images on the system clipboard.
    /// </summary>
    public static class ClipboardHelper
    {
        /// <summary>
        /// Puts the same content twice, as comma separated values and as tabbed text, so a spreadsheet takes the
        /// columns and a text editor the plain text.
        /// </summary>
        public static void SetTextAsScvAndAsTabbedText(string textAsScv, string tabbedText)
        {
            var data = new DataObject();
            data.SetData(DataFormats.CommaSeparatedValue, textAsScv);
            data.SetData(DataFormats.UnicodeText, tabbedText);
            System.Windows.Clipboard.SetDataObject(data, true);
        }

        /// <summary>
        /// Lays out the element at its desired size, renders it at the given resolution and puts the bitmap on the
        /// clipboard.
        /// </summary>
        public static void SetImage(FrameworkElement element, double dpiX, double dpiY, PixelFormat pixelFormat)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            element.UpdateLayout();

            var bitmap = new RenderTargetBitmap(
                (int)(element.ActualWidth * dpiX / 96d),
                (int)(element.ActualHeight * dpiY / 96d),
                dpiX,
                dpiY,
                pixelFormat);
            bitmap.Render(element);
            System.Windows.Clipboard.SetImage(bitmap);
        }
    }
}
