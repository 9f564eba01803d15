using System;
using Cyravex.Base.ValueObjects;
using Cyravex.IO;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects
{
	/// <summary>
	/// A project file as the load and save browser lists it: a local file with its path or a cloud
	/// project with its id, its lock states and its last change.
	/// </summary>
	public class ProjectFile
	{
		public ProjectFile(string name, FileTypes fileType)
		{
			Name = name;
			FileType = fileType;
		}

		/// <summary>
		/// Local and cloud files keep their kind; any other platform is listed as unknown.
		/// </summary>
		public ProjectFile(string name, FilePlatforms platform)
			: this(name, platform == FilePlatforms.Local ? FileTypes.Local : platform == FilePlatforms.Cloud ? FileTypes.Cloud : FileTypes.Unknown)
		{
		}

		public FileTypes FileType { get; }

		public string Id { get; set; }

		public bool IsProjectOwner { get; set; }

		public DateTime? LastChanged { get; set; }

		public string Name { get; }

		public string Path { get; set; }

		public SolutionStatus SolutionStatus { get; set; }

		public FileStatus Status { get; set; }
	}
}
