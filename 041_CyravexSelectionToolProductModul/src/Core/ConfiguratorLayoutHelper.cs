/*
 * Lets any code ask the configurator layout to add, remove or highlight popup items, open or close
 * the info popup, or show a details area, all through static events the view subscribes to. Each
 * forwarding method passes its arguments straight to the matching event and does nothing when no
 * handler is attached. Because the events are static, handlers stay referenced until Dispose
 * clears them. The class also exports a BitmapSource, either to the clipboard at a chosen
 * resolution or to a file whose encoder is picked from the extension.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cyravex.Windows.Clipboard;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    public static class ConfiguratorLayoutHelper
    {

        /// <summary>
        /// Add item to a popup
        /// </summary>
        [PublicAPI]
        public static event Action<PopupTypes, object> AddItemToPopup;

        /// <summary>
        /// Ereignis zum schließen des InfoPopups
        /// </summary>
        [PublicAPI]
        public static event Action<PopupTypes, object> CloseInfoPopup;

        /// <summary>
        /// Moves the popupItem to the element
        /// </summary>
        [PublicAPI]
        public static event Func<PopupTypes, object, bool?> HighlightSearchItem;

        /// <summary>
        /// Ereignis zum öffnen des InfoPopups
        /// </summary>
        [PublicAPI]
        public static event Action<PopupTypes, PopupAreas, object> OpenInfoPopup;

        /// <summary>
        /// Removes the item to a popup
        /// </summary>
        [PublicAPI]
        public static event Action<PopupTypes, object> RemoveItemToPopup;

        /// <summary>
        /// Opens extension area
        /// </summary>
        [PublicAPI]
        public static event Action<DetailsAreaTypes, object> ShowDetailsArea;

        [PublicAPI]
        public static void AddItem(PopupTypes popupType, object item)
        {
            // With no subscriber the call is silently dropped, so callers cannot tell whether any
            // popup changed.
            AddItemToPopup?.Invoke(popupType, item);
        }

        [PublicAPI]
        public static void CopyToClipboard(object element, Resolutions dpiResolution)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            // Both checks run before the cast below, so the cast cannot yield null here.
            if (!(element is BitmapSource))
                throw new ArgumentException(@"invalid type of element");

            var image = element as BitmapSource;

            // BitmapSource Height and Width are in device-independent units, so the Image keeps
            // the bitmap's logical size rather than its pixel count.
            var imageToClipboard = new Image
            {
                Source = image,
                Height = image.Height,
                Width = image.Width
            };

            // The single Resolutions value is cast to its numeric value and used as both
            // horizontal and vertical DPI, with premultiplied 32-bit BGRA pixels.
            ClipboardHelper.SetImage(imageToClipboard, (double)dpiResolution, (double)dpiResolution, PixelFormats.Pbgra32);
        }

        /// <summary>
        /// Detaches every subscriber from the popup events and from ShowDetailsArea.
        /// </summary>
        [PublicAPI]
        public static void Dispose()
        {
            // Once these are null, every forwarding method is a no-op and TryHighlightSearchItem
            // returns null until handlers subscribe again.
            OpenInfoPopup = null;
            AddItemToPopup = null;
            CloseInfoPopup = null;
            RemoveItemToPopup = null;
            HighlightSearchItem = null;
            ShowDetailsArea = null;
        }

        [PublicAPI]
        public static void DisposeGraphicExportContent(object exportContent)
        {
            var bitmapExportContent = exportContent as BitmapSource;

            // Only BitmapSource input leads to a forced collection; any other object, including
            // null, returns at once.
            if (bitmapExportContent != null)
            {
                bitmapExportContent = null;
                GC.Collect();
                // Waiting for pending finalizers means finalizers queued by the collection have
                // run before the method returns.
                GC.WaitForPendingFinalizers();
            }
        }

        private static BitmapEncoder GetBitmapEncoder(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // GetExtension keeps the leading dot and the switch is case-sensitive, so "plan.jpeg"
            // or "plan.JPG" both fall through to the PNG encoder.
            string extension = Path.GetExtension(filePath);

            switch (extension)
            {
                case ".jpg":
                    return new JpegBitmapEncoder();
                case ".bmp":
                    return new BmpBitmapEncoder();
                case ".gif":
                    return new GifBitmapEncoder();
                default:
                    return new PngBitmapEncoder();
            }
        }

        /// <summary>
        /// Ruft das Schlließen des InfoPopups auf
        /// </summary>
        /// <param name="popupType"></param>
        /// <param name="additionalInfos"></param>
        [PublicAPI]
        public static void RaiseCloseInfoPopup(PopupTypes popupType, object additionalInfos)
        {
            CloseInfoPopup?.Invoke(popupType, additionalInfos);
        }

        /// <summary>
        /// Ruft vom Ereignis OpenInfoPopup auf
        /// </summary>
        [PublicAPI]
        public static void RaiseOpenInfoPopup(PopupTypes popupType, PopupAreas area, object additionalInfos = null)
        {
            // additionalInfos defaults to null, so subscribers must accept a missing payload.
            OpenInfoPopup?.Invoke(popupType, area, additionalInfos);
        }

        /// <summary>
        /// Ruft das Ereignis zum öffnen des Extension bereiches auf
        /// </summary>
        /// <param name="areaType">Welcher Bereich geöffnet werden soll</param>
        /// <param name="additionalInfos">Zusaetzliche Informationen die mit uebertragen werden sollen</param>
        [PublicAPI]
        public static void RaiseShowDetailsArea(DetailsAreaTypes areaType, object additionalInfos)
        {
            ShowDetailsArea?.Invoke(areaType, additionalInfos);
        }

        [PublicAPI]
        public static void RemoveItem(PopupTypes popupType, object item)
        {
            RemoveItemToPopup?.Invoke(popupType, item);
        }

        [PublicAPI]
        public static void SaveAsNormalImage(string filePath, object exportContent)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (exportContent == null)
            {
                throw new ArgumentNullException(nameof(exportContent));
            }

            if (!(exportContent is BitmapSource))
            {
                throw new ArgumentException(@"exportContent is not from type BitmapSource");
            }

            // FileMode.Create overwrites an existing file, and the argument checks above run
            // before it so a bad call leaves no file behind.
            var fileStream = new FileStream(filePath, FileMode.Create);

            BitmapEncoder pngEncoder = GetBitmapEncoder(filePath);

            var bitmapFrame = BitmapFrame.Create(exportContent as BitmapSource);

            // The scaling mode is set on this intermediate frame, and the encoder receives a
            // further frame built from it.
            RenderOptions.SetBitmapScalingMode(bitmapFrame, BitmapScalingMode.HighQuality);

            pngEncoder.Frames.Add(BitmapFrame.Create(bitmapFrame));
            // Save writes the encoded image, then Flush and Close release the file; an exception
            // thrown in between leaves the stream unclosed.
            pngEncoder.Save(fileStream);
            fileStream.Flush();
            fileStream.Close();
        }

        [PublicAPI]
        public static bool? TryHighlightSearchItem(PopupTypes popupType, object searchObject)
        {
            // Returns null when nothing is subscribed; with several handlers, only the last
            // handler's return value comes back.
            return HighlightSearchItem?.Invoke(popupType, searchObject);
        }
    }
}
