/*
 * Each instance is one entry in a project tree: either a project file wrapped from a ProjectFile,
 * or a folder known only by its name string, with child entries held in SubItems. The status flags
 * read the wrapped file's FileStatus and SolutionStatus, so a folder entry reports false for every
 * flag and null for its path, id and date. Dispose drops both references and disposes every child
 * in turn, which takes down the whole subtree. Remove disposes a direct child and then detaches
 * it.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Cyravex.Base.ValueObjects;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
    [DebuggerDisplay("Name={Name}, Type={_projectFile?.FileType}, SubItems={SubItems.Count}")]
    public class ItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null for entries made with the folder constructor, which is how every file-based
        /// property tells a folder from a project.
        /// </summary>
        private ProjectFile _projectFile;
        private string _projectFolder;
        private ObservableCollection<ItemViewModel> _subItems;

        public ItemViewModel(ProjectFile projectFile)
        {
            _projectFile = projectFile;
        }

        public ItemViewModel(string projectFolder)
        {
            _projectFolder = projectFolder;
        }


        public string FilePath => _projectFile?.Path;

        /// <summary>
        /// An entry counts as locked when the file is blocked or its solution is shared-locked or
        /// collaborative-locked. For a folder each comparison is against null, so the result is
        /// false.
        /// </summary>
        public bool IsLocked => _projectFile?.Status == FileStatus.Blocked ||
            _projectFile?.SolutionStatus == SolutionStatus.SharedLocked ||
            _projectFile?.SolutionStatus == SolutionStatus.CollaborativeLocked;


        public bool IsShared => _projectFile?.SolutionStatus == SolutionStatus.Shared || _projectFile?.SolutionStatus == SolutionStatus.SharedLocked;

        public bool IsCollaborative => _projectFile?.SolutionStatus == SolutionStatus.Collaborative || _projectFile?.SolutionStatus == SolutionStatus.CollaborativeLocked;

        public bool IsProjectOwner => _projectFile?.IsProjectOwner ?? false;

        public bool IsProject => _projectFile != null;

        public bool IsCloudProject => _projectFile != null && _projectFile.FileType == FileTypes.Cloud;

        /// <summary>
        /// Null when there is no file or no LastChanged value; otherwise formatted with the current
        /// culture's date format.
        /// </summary>
        public string LastChangedText => _projectFile?.LastChanged?.ToString(CultureInfo.CurrentCulture.DateTimeFormat);

        public string Name => _projectFile != null ? _projectFile.Name : _projectFolder;

        internal string ProjectId => _projectFile?.Id;
        /// <summary>
        /// Created lazily on first access, so callers never see null.
        /// </summary>
        public ObservableCollection<ItemViewModel> SubItems => _subItems ?? (_subItems = new ObservableCollection<ItemViewModel>());


        public override void Dispose()
        {
            base.Dispose();

            _projectFile = null;
            _projectFolder = null;

            // Reading SubItems here creates an empty collection if none existed yet, so the loop
            // is safe on leaf entries.
            foreach (var item in SubItems)
                item.Dispose();
            SubItems.Clear();
        }


        public void Remove(ItemViewModel projectItem)
        {
            if (projectItem == null)
                throw new ArgumentNullException("projectItem");

            // Only direct children are searched, so an entry nested deeper is not found and the
            // exception below is thrown.
            var toRemove = SubItems.FirstOrDefault(item => item == projectItem);
            if (toRemove == null)
                throw new Exception("project item not found");

            // The removed child is disposed, so the caller must not reuse it afterwards.
            toRemove.Dispose();
            SubItems.Remove(toRemove);
        }
    }
}
