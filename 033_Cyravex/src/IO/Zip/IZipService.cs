using System;
using System.Collections.Generic;
using System.IO;

namespace Cyravex.IO.Zip
{
	/// <summary>
	/// Zip archive operations. When an existing file or folder is in the way, GetActionOnException
	/// receives a ZipExceptionStatus and returns the ZipActions value to apply.
	/// </summary>
	public interface IZipService
	{
		#region Properties

		/// <summary>
		/// Defines an function which will be called if an <see cref="Cyravex.IO.Zip.ZipException"/> occurs.
		/// </summary>
		Func<ZipExceptionStatus, ZipActions> GetActionOnException { get; set; }

		#endregion

		#region Events

		/// <summary>
		/// Occurs if the archive changes.
		/// Argumet 1: Path of the archive.
		/// </summary>
		event Action<string> ZipArchiveChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Works on an archive held in memory. Each string key in files is paired with the Stream
		/// that holds that file's content.
		/// </summary>
		void AddFiles(MemoryStream sourceZip, Dictionary<string, Stream> files);

		/// <summary>
		/// Takes all of its input through ZipProperties, like the non-obsolete PackArchive and
		/// UnpackArchive overloads.
		/// </summary>
		void CopyArchive(ZipProperties settings);

		/// <summary>
		/// Lists the archive's content from its path alone, with no ZipProperties needed.
		/// </summary>
		IEnumerable<string> GetArchiveContent(string archivePath);

		/// <summary>
		/// Compresses the specified files and folders into to an zip archive.
		/// </summary>
		/// <param name="archivePath">Path to the archive which should be packed.</param>
		/// <param name="overrideExistingsItems">True if existing items should be overriden; otherwise false.</param>
		/// <param name="sourcePaths">Path to the file or folder which should be packed into a zip archive.</param>
		/// <returns>True if all files or directories where packed into the archive; otherwise false.</returns>
		[Obsolete("use PackArchive(ZipProperties properties)")]
		bool PackArchive(string archivePath, bool overrideExistingsItems, params string[] sourcePaths);

		/// <summary>
		/// Compresses the specified files and folders into to an zip archive.
		/// </summary>
		/// <param name="properties"></param>
		/// <returns>True if all files or directories where packed into the archive; otherwise false.</returns>
		bool PackArchive(ZipProperties properties);

		/// <summary>
		/// Compresses the specified files and folders into to an zip archive hierarchical.
		/// </summary>
		/// <param name="properties"></param>
		/// <returns>True if all files or directories where packed into the archive; otherwise false.</returns>
		bool PackArchiveRecursively(ZipProperties properties);

		/// <summary>
		/// Unpacks all entries of an zip archive into the specified target path.
		/// </summary>
		/// <param name="archivePath">Path to the archive which should be unpacked.</param>
		/// <param name="overrideExistingsItems">True if existing items should be overridden; otherwise false.</param>
		/// <param name="targetPath">Path to the location where the files should be unpacked.</param>
		/// <returns>True if all files or directories where unpacked; otherwise false.</returns>
		[Obsolete("use UnpackArchive(ZipProperties properties)")]
		bool UnpackArchive(string archivePath, bool overrideExistingsItems, string targetPath);

		/// <summary>
		/// Unpacks all entries of an zip archive into the specified target path.
		/// </summary>
		/// <param name="properties"></param>
		/// <returns>True if all files or directories where unpacked; otherwise false.</returns>
		bool UnpackArchive(ZipProperties properties);

		/// <summary>
		/// Third ZipProperties operation beside PackArchive and UnpackArchive, and it returns a
		/// bool like they do.
		/// </summary>
		bool UpdateArchive(ZipProperties properties);

		#endregion
	}
}
