using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyravex.IO.Zip
{
	/// <summary>
	/// Input of the <see cref="IZipService"/> operations: the archive, what goes into it
	/// (SourcePaths, SourceStreams, SourceAndTargetPaths) or where it is unpacked (TargetPath).
	/// </summary>
	public class ZipProperties
	{
		/// <summary>
		/// For unpacking <paramref name="archivePath"/> into <paramref name="targetPath"/>.
		/// </summary>
		public ZipProperties(string archivePath, string targetPath) : this(archivePath, Enumerable.Empty<string>())
		{
			TargetPath = targetPath;
		}

		/// <summary>
		/// For packing the files and folders of <paramref name="sourcePaths"/> into <paramref name="archivePath"/>.
		/// </summary>
		public ZipProperties(string archivePath, IEnumerable<string> sourcePaths)
		{
			ArchivePath = archivePath;
			SourcePaths = sourcePaths ?? Enumerable.Empty<string>();
			SourceStreams = new Dictionary<string, Stream>();
			SourceAndTargetPaths = new Dictionary<string, string>();
			ZipRootDirectory = string.Empty;
		}

		public string ArchivePath { get; set; }

		/// <summary>
		/// Called while packing with the number of packed entries and the number of all entries.
		/// </summary>
		public Action<int, int> ProgressPack { get; set; }

		/// <summary>
		/// Called while unpacking with the number of unpacked entries and the number of all entries.
		/// </summary>
		public Action<int, int> ProgressUnpack { get; set; }

		/// <summary>
		/// Files to update: the source file path and its entry name in the archive.
		/// </summary>
		public IDictionary<string, string> SourceAndTargetPaths { get; set; }

		public IEnumerable<string> SourcePaths { get; set; }

		/// <summary>
		/// Contents to pack: the entry name and the stream holding its content.
		/// </summary>
		public IDictionary<string, Stream> SourceStreams { get; set; }

		public string TargetPath { get; set; }

		/// <summary>
		/// Packs into this stream instead of the file at ArchivePath.
		/// </summary>
		public Stream TargetStream { get; set; }

		/// <summary>
		/// What to do with existing entries. While null, the service asks its GetActionOnException
		/// and keeps the answer here.
		/// </summary>
		public ZipActions? ZipAction { get; set; }

		/// <summary>
		/// Folder inside the archive that copied entries are placed under.
		/// </summary>
		public string ZipRootDirectory { get; set; }

		public bool CheckPackParameters()
		{
			return !string.IsNullOrEmpty(ArchivePath) && SourcePaths != null && SourcePaths.Any();
		}

		public bool CheckUnpackParameters()
		{
			return !string.IsNullOrEmpty(ArchivePath) && !string.IsNullOrEmpty(TargetPath);
		}

		public bool CheckUpdateParameters()
		{
			return !string.IsNullOrEmpty(ArchivePath) && SourceAndTargetPaths != null && SourceAndTargetPaths.Any();
		}
	}
}
