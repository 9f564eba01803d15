using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Security.Cryptography;
using Cyravex.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	/// <summary>
	/// Renders WPF controls off-screen and exports them as a byte array, a frozen bitmap, a PNG
	/// file path or the WPF object itself.
	/// </summary>
	public static class GraphicExportHelper
	{
		#region Private

		/// <summary>
		/// Prevents the cursor from "not-allowed" by overriding it with no behavior
		/// </summary>
		private static IntPtr ApplicationMessageFilter(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Returning zero without setting handled leaves every message to default processing.
			return IntPtr.Zero;
		}

		/// <summary>
		/// Converts a framework element to a defined output with custom options (format and resolution DPI)
		/// </summary>
		/// <param name="exportElement">Framework element that should be converted</param>
		/// <param name="graphicId">Id of the graphic, used as file name when the output is an image path</param>
		/// <param name="options">Defines the way, the element is converted (file format and dpi resolution)</param>
		/// <returns>Return depending on the output format</returns>
		private static object ConvertToOutput(FrameworkElement exportElement, GraphicExportOptions options,
			string graphicId = null)
		{
			//Definition out the element sizes in their selected resolution dpi
			var height = exportElement.RenderSize.Height;
			// A zero height falls back to 1000 device-independent units, so the bitmap is never
			// zero-sized.
			if (Math.Abs(height) < double.Epsilon)
			{
				//The height was zero, so we need to take another value just in case a single pixel was exported without
				//an explicit set height.
				height = 1000;
			}

			var width = exportElement.RenderSize.Width;
			if (Math.Abs(width) < double.Epsilon)
			{
				//The width was zero, so we need to take another value just in case a single pixel was exported without
				//an explicit set width.
				width = 1000;
			}

			// 96 dpi is WPF's unit scale. For example, 300 dpi gives zoom 3.125, so a 200-wide
			// element renders 625 pixels wide.
			var zoom = options.Resolution/96.0; //96 = Default zoom level: 100%
			var actualHeight = height*zoom;
			var actualWidth = width*zoom;

			//Perf optimization. We still need to determine and set the definitive element sizes
			exportElement.Measure(new Size(width, height));
			exportElement.Arrange(new Rect(exportElement.DesiredSize));

			if (options.RenderMode == RenderModes.Complete)
			{
				exportElement.UpdateLayout();
				// Waiting on a ContextIdle no-op lets pending bindings and loaded handlers run
				// before rendering.
				exportElement.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => { })).Wait();
			}

			//Render and create physical image in memory
			var renderTargetBitmap = new RenderTargetBitmap((int) actualWidth, (int) actualHeight, options.Resolution,
				options.Resolution, PixelFormats.Pbgra32);
			// The bitmap size is truncated to int, so a fractional size drops the partial pixel.
			renderTargetBitmap.Render(exportElement);

			//Perf optimization. Skip responses in case that element is not displaed (on a remote workstation)
			exportElement.InvalidateMeasure();

			var encoder = GetBitmapEncoder(options.Encoder);
			if (encoder == null) { throw new GraphicPresenterException(string.Format("Unknown image encoder '{0}'", options.Encoder)); }

			encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));

			switch (options.Format)
			{
				case ImageExportFormats.ByteArray:
				case ImageExportFormats.Default:
				case ImageExportFormats.PngImage:
				case ImageExportFormats.Bitmap:
					return ExportAsByteArray(encoder);
				case ImageExportFormats.Base64:
					return Convert.ToBase64String(ExportAsByteArray(encoder));
				case ImageExportFormats.BitmapSource:
				case ImageExportFormats.BitmapImage:
				case ImageExportFormats.Picture:
					return ExportAsBitmapSource(encoder);
				case ImageExportFormats.Png:
					var pngEncoder = new PngBitmapEncoder();
					pngEncoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
					return ExportAsBitmapSource(pngEncoder);
				case ImageExportFormats.ImagePath:
					// Only PNG may be written to the file cache, because cache paths always end in
					// ".png".
					if (!options.Encoder.Equals(ImageEncoders.Png))
					{
						throw new GraphicPresenterException(string.Format(
							"ImagePath is only compatible with the png-format. You used: '{0}'",
							options.Encoder));
					}
					return GetImageFile(encoder, graphicId).FullName;
				case ImageExportFormats.Width:
					return actualWidth;
				default:
					throw new GraphicPresenterException(string.Format("Unknown output format '{0}'", options.Format));
			}
		}

		/// <summary>
		/// Output a bitmap source (used as an image) o the encoded image
		/// </summary>
		/// <param name="encoder">Encoded image</param>
		/// <returns></returns>
		private static BitmapSource ExportAsBitmapSource(BitmapEncoder encoder)
		{
			if (null == encoder || !encoder.Frames.Any()) { return null; }

			var bitmap = encoder.Frames[0];
			// Frozen so the bitmap can be used from threads other than the export thread.
			bitmap.Freeze();
			return bitmap;
		}

		/// <summary>
		/// Output a byte array of the encoded image
		/// </summary>
		/// <param name="encoder">Encoded image</param>
		/// <returns></returns>
		private static byte[] ExportAsByteArray(BitmapEncoder encoder)
		{
			if (null == encoder) { return new byte[0]; }

			byte[] bitmapData;
			using (var stream = new MemoryStream())
			{
				encoder.Save(stream);
				bitmapData = stream.ToArray();
			}
			return bitmapData;
		}

		/// <summary>
		/// Exports the image on a new thread with STA apartment state
		/// </summary>
		/// <typeparam name="T">Type of the element, that should be converted (e.g. Panel), must be derived from Control</typeparam>
		/// <param name="context">Element type to be exported</param>
		/// <param name="options">Options, that should be applied</param>
		private static object ExportImageOnNewThread<T>(IGraphicPresenterArea context, GraphicExportOptions options) where T : Control
		{
			// The image is captured by the lambda and is valid only after Join returns.
			object image = null;
			Exception error = null;
			var thread = new Thread(() =>
			{
				try
				{
					image = InternalExportImage<T>(context, options);
				}
				catch (Exception ex)
				{
					error = ex;
				}
				finally
				{
					// Shuts down the dispatcher created for this thread, so the thread can end.
					Dispatcher.CurrentDispatcher.InvokeShutdown();
				}
			});
			// WPF elements need an STA thread. The background flag keeps the thread from holding
			// the process open.
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			thread.Join();

			if (error != null) { throw new GraphicPresenterException("Could not export image. Look at inner exception.", error); }

			return image;
		}

		/// <summary>
		/// Exports the image on a new thread with STA apartment state
		/// </summary>
		/// <typeparam name="T">Type of the element, that should be converted (e.g. Panel), must be derived from Control</typeparam>
		/// <param name="context">Element type to be exported</param>
		/// <param name="options">Options, that should be applied</param>
		/// <param name="callback">callback</param>
		private static void ExportImageOnNewThreadAsync<T>(IGraphicPresenterArea context, GraphicExportOptions options, Action<object> callback) where T : Control
		{
			// No Join here: the callback runs on the export thread, not the caller's. Exceptions
			// inside the thread are not caught by the caller's try block.
			var thread = new Thread(() =>
			{
				object result = null;
				try
				{
					result = InternalExportImage<T>(context, options);
				}
				catch (Exception ex)
				{
					// A failed export is logged and reported to the callback as null.
					ServiceLocator.Current.GetInstance<ILogger>().Error(ex, typeof(GraphicExportHelper));
				}

				try
				{
					callback.Invoke(result);
				}
				finally
				{
					Dispatcher.CurrentDispatcher.InvokeShutdown();
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Converts an image encoder type to a defined BitmapEncoder
		/// </summary>
		/// <param name="imageEncoder">image encoder type</param>
		/// <returns>encoder</returns>
		private static BitmapEncoder GetBitmapEncoder(ImageEncoders imageEncoder)
		{
			switch (imageEncoder)
			{
				case ImageEncoders.Png:
					return new PngBitmapEncoder();
				case ImageEncoders.Jpeg:
					return new JpegBitmapEncoder();
				case ImageEncoders.Gif:
					return new GifBitmapEncoder();
				case ImageEncoders.Bmp:
				case ImageEncoders.BitmapEncoder:
					return new BmpBitmapEncoder();
				case ImageEncoders.Tiff:
					return new TiffBitmapEncoder();
				case ImageEncoders.Wmp:
					return new WmpBitmapEncoder();
			}

			// Unlisted encoder values fall back to PNG, so ConvertToOutput's null check never
			// fires.
			return new PngBitmapEncoder();
		}

		/// <summary>
		/// Writes the image data to a file
		/// </summary>
		/// <param name="encoder">Encoded data of the image</param>
		/// <param name="graphicId"></param>
		/// <returns>The path of the created file</returns>
		private static FileInfo GetImageFile(BitmapEncoder encoder, string graphicId)
		{
			if(encoder == null || graphicId == null) { return null; }

			try
			{
				using (var stream = new MemoryStream())
				{
					// The file name is the graphic id, so exporting the same id again overwrites
					// the file (FileMode.Create).
					var filePath = GetImageFilePathById(graphicId);
					encoder.Save(stream);
					using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
					{
						stream.Seek(0, SeekOrigin.Begin);
						stream.CopyTo(fileStream);
						return new FileInfo(filePath);
					}
				}
			}
			catch (Exception ex)
			{
				throw new GraphicPresenterException("Could not write image file. Look at inner exception.", ex);
			}
		}

		/// <summary>
		/// Internal solution to export an image
		/// </summary>
		/// <typeparam name="T">Type of the element, that should be converted (e.g. Panel), must be derived from Control</typeparam>
		/// <param name="context">Element type to be exported</param>
		/// <param name="options">Options, that should be applied</param>
		private static object InternalExportImage<T>(IGraphicPresenterArea context, GraphicExportOptions options)
			where T : Control
		{
            // The MD5 of the image id serves as the cache file name, keeping it free of characters
            // that paths forbid.
            string image = Md5.Encode(context.ImageId);
			object output = null;

			#region Initialize takeup control

			//Create DP elements to export
			var type = typeof (T);
			var exportElement = (T) Activator.CreateInstance(type);

			exportElement.DataContext = context;

			//The element is scaled by a factor
			var scale = double.IsNaN(options.Scale) ? 1 : options.Scale;
			// The scale transform applies only when scale differs from 1; NaN is treated as 1. It is a
			// render transform because the element's size already includes the scale (the
			// pre-calculated graphic multiplies its total size by it), so only the content is scaled.
			if (Math.Abs(scale - 1) > double.Epsilon) { exportElement.RenderTransform = new ScaleTransform(scale, scale); }

			//If an element should be exported, the Parent needs to be set to null. Otherwise there'll be an exception.
			var tmpParent = new Grid();
			tmpParent.Children.Add(exportElement);
			tmpParent.Background = Brushes.White;

			//Determine the size of the element to export. In case no explicit value is set, the size gets 0 by default
			tmpParent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// Arranging to size 0 leaves unsized elements at zero, which ConvertToOutput replaces
			// with 1000.
			tmpParent.Arrange(new Rect(new Size(0, 0)));
			tmpParent.UpdateLayout();

			#endregion

			// Non-complete modes skip the HwndSource. WpfObject returns the laid-out grid
			// unconverted.
			if (options.RenderMode != RenderModes.Complete)
			{
				//In Quick- and BareBonesRenderMode RenderMode is ignored
				if (!(options.Format == ImageExportFormats.WpfObject))
				{
					return ConvertToOutput(tmpParent, options, image);
				}

				//WpfObject is returned anyways, but BareBones and Quick LayoutMode firstable needs to be executed to set size and layout.
				return tmpParent;
			}

			//Create a drawing context to prevent the cursor from "not-allowed"
			var hwndSourceParameters = new HwndSourceParameters();
			// The HwndSource is disposed after conversion, so a returned WpfObject outlives its
			// host window.
			using (var imageSource = new HwndSource(hwndSourceParameters))
			{
				// The hook is set on the parameters after the source is built, so this source
				// never sees it.
				hwndSourceParameters.HwndSourceHook = ApplicationMessageFilter;
				imageSource.RootVisual = tmpParent;

				output = options.Format == ImageExportFormats.WpfObject ? tmpParent : ConvertToOutput(tmpParent, options, image);
			}

			return output;
		}

		#endregion

		#region Public

        public static object GetExportImage<T>(IGraphicPresenterArea context, GraphicExportOptions options) where T : Control
        {
            try
            {
                // Already on an STA thread, export runs inline; otherwise a dedicated STA thread
                // is started and awaited.
                if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                {
                    return InternalExportImage<T>(context, options);
                }
                return ExportImageOnNewThread<T>(context, options);
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<ILogger>().Error(ex, typeof(GraphicExportHelper));
                // Failures are logged and reported as null, so callers must handle a null result.
                return null;
            }
        }


		/// <summary>
		/// Converts a framework element to an output depending on the given options
		/// </summary>
		/// <typeparam name="T">Type of the element, that should be converted (e.g. Panel), must be derived from Control</typeparam>
		/// <param name="context">Element type to be exported</param>
		/// <param name="options">Options, that should be applied</param>
		/// <param name="exportCompletedCallBack">method, which should be called after the export has finished</param>
		public static void GetExportImageAsync<T>(IGraphicPresenterArea context, Action<object> exportCompletedCallBack, GraphicExportOptions options) where T : Control
        {
            try
            {
                ExportImageOnNewThreadAsync<T>(context, options, exportCompletedCallBack);
            }
            catch (Exception ex)
            {
                // Only thread start-up errors land here; errors in the export itself are logged on
                // the worker thread.
                ServiceLocator.Current.GetInstance<ILogger>().Error(ex, typeof(GraphicExportHelper));                
            }        
		}

		#region Image Chache

		public static string GetImageFilePathById(string graphicId)
		{
			// Combines the shared content root and export folder with the id, e.g.
			// "<root>\<export>\abc.png".
			return Path.Combine(ConfigurationHelper.SharedContentPath, ConfigurationHelper.ExportGraphicsPath, graphicId) + ".png";
		}
		#endregion
		#endregion
	}
}
