/*
 * Renders content as an image, either synchronously or through a completion callback, with the
 * encoder, output form and DPI chosen by the caller, and can be refreshed.
 */
using System;

namespace Cyravex.Windows
{
    public interface IGraphicPresenter : IDisposable
    {
        object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.ByteArray, double resolution = 96.0);

        void ExportImageAsync(Action<object> exportCompletedCallBack,
                              ImageEncoders imageEncoder = ImageEncoders.Png,
                              ImageExportFormats outputFormat = ImageExportFormats.ByteArray,
                              double resolution = 96.0);

        void RefreshPresenter();
    }
}
