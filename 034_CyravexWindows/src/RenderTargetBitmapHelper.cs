/*
 * Adds a Dispose extension for RenderTargetBitmap that clears its content when it is non-null,
 * then forces a full garbage collection and waits for pending finalizers.
 */
namespace Cyravex.Windows
{
    using System;
    using System.Windows.Media.Imaging;

    public static class RenderTargetBitmapHelper
    {
        public static void Dispose(this RenderTargetBitmap bitmap)
        {
            if (null != bitmap)
            {
                bitmap.Clear();
            }

            bitmap = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
