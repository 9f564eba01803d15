using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
	#region Using Directives

	#endregion

	/// <summary>
	/// A cache to hold dimensions of graphics
	/// </summary>
	internal static class GraphicsDimensionsCache
	{
		#region Public methods

		/// <summary>
		/// Get the image dimension of the specified file
		/// </summary>
		/// <param name="fullFilePath">The full file path/name</param>
		/// <returns>A tuple containing width and height</returns>
		public static Tuple<int, int> GetImageDimension(string fullFilePath)
		{
			// A missing file yields (0, 0) and is not cached, so it is checked again on every
			// call.
			if (!File.Exists(fullFilePath))
			{
				return new Tuple<int, int>(0, 0);
			}

			Tuple<int, int> dimension;

			// Cache key is the exact path string; different spellings of one file are cached
			// separately.
			if (CachedSizes.TryGetValue(fullFilePath, out dimension))
			{
				return dimension;
			}

			dimension = ReadDimensionFromFile(fullFilePath);
			// TryAdd keeps the first value when two threads read the same file at once; both
			// results are equal.
			CachedSizes.TryAdd(fullFilePath, dimension);

			return dimension;
		}

		#endregion

		#region Private methods

		// ReSharper disable once DocumentationNecessary
		// ReSharper disable once SuggestBaseTypeForParameter
		private static Tuple<int, int> ReadDimensionFromFile(string fullPath)
		{
			// BitmapCacheOption.None keeps pixel data undecoded; only frame sizes are read before
			// the stream closes.
			using (FileStream stream = File.OpenRead(fullPath))
			{
				BitmapDecoder bmp = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.None);

				// Width and height are maxima taken separately, so frames 10x40 and 30x20 give
				// 30x40.
				int width = bmp.Frames.Max(f => f.PixelWidth);
				int height = bmp.Frames.Max(f => f.PixelHeight);

				return new Tuple<int, int>(width, height);
			}
		}

		#endregion

		#region Fields

		private static readonly ConcurrentDictionary<string, Tuple<int, int>> CachedSizes =
			new ConcurrentDictionary<string, Tuple<int, int>>();

		#endregion
	}
}
