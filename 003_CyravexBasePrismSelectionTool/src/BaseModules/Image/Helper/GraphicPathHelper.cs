using System;
using System.IO;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper
{
	#region class GraphicPathHelper

	public static class GraphicPathHelper
	{
		#region public methods

		/// <summary>
		/// Searches the application directory for an directory with the name 
		/// 'Graphics'.
		/// </summary>
		/// <returns>Returns the path of the 'Graphics'-directory.
		/// </returns>
		/// <exception cref="DirectoryNotFoundException">
		/// Thrown when there exist no 'Graphics'-directory.</exception>
		public static string GetRelativeImagesRootPath()
		{
			// Searching every subfolder below the base directory can be slow on deep trees; the
			// first match wins in file-system order.
			string searchRoot = AppDomain.CurrentDomain.BaseDirectory;

			string graphicsPath =
				Directory.GetDirectories(
					searchRoot,
					"Graphics",
					SearchOption.AllDirectories).FirstOrDefault();

			// GetDirectories returns full paths, so an empty result is the only way to get null
			// here.
			if (String.IsNullOrEmpty(graphicsPath))
			{
				throw new DirectoryNotFoundException("Image-directory \"Graphics\" not found in current App-Domain");
			}

			// Results start with searchRoot, so IndexOf returns 0 and the full absolute path is
			// kept despite the "relative" name.
			var relativePath = graphicsPath.Substring(graphicsPath.IndexOf(searchRoot, StringComparison.Ordinal));
			// Replaces a doubled forward slash with one backslash, for example "C:\\app//Graphics"
			// becomes "C:\\app\\Graphics".
			var pathSimplified = relativePath.Replace("//", "\\");

			return pathSimplified;
		}

		#endregion public methods
	}

	#endregion class GraphicPathHelper
}
