/*
 * Checks how ItemViewModel derives its flags from a ProjectFile's platform, file status and
 * solution status, and how a folder item manages its sub-items. A small helper builds cloud
 * entries, and each test constructs its items directly, so no state is shared between tests.
 */
using System;
using Cyravex.Base.ValueObjects;
using Cyravex.IO;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The entries of the load and save browser, as it builds them from the recent projects and
    /// the cloud's files: only a project nobody else holds can be opened.
    /// </summary>
    public class LoadSaveTests
    {
        /// <summary>
        /// Builds a cloud entry named "Plant" that differs only in the two statuses, so each
        /// assertion below varies just those values.
        /// </summary>
        private static ItemViewModel Cloud(FileStatus status, SolutionStatus solutionStatus)
        {
            return new ItemViewModel(new ProjectFile("Plant", FilePlatforms.Cloud) { Status = status, SolutionStatus = solutionStatus });
        }

        [Fact]
        public void ARecentProjectHeldByAnotherPartyIsLockedAndALocalOneIsNot()
        {
            // A local entry carries a path; it must count as a project, be neither locked nor a
            // cloud project, and expose that path unchanged as FilePath.
            var local = new ItemViewModel(new ProjectFile("Line", FilePlatforms.Local) { Path = @"C:\Projects\Line.tia" });
            Assert.True(local.IsProject);
            Assert.False(local.IsLocked);
            Assert.False(local.IsCloudProject);
            Assert.Equal(@"C:\Projects\Line.tia", local.FilePath);

            // Either status can lock an entry: a Locked file status with an active solution, or a
            // standard file whose solution is SharedLocked. LockedButCollaborative is locked and
            // collaborative at once, while Shared is not locked.
            Assert.True(Cloud(FileStatus.Locked, SolutionStatus.Activ).IsLocked);
            Assert.True(Cloud(FileStatus.Standard, SolutionStatus.SharedLocked).IsLocked);
            var collaborative = Cloud(FileStatus.Standard, SolutionStatus.LockedButCollaborative);
            Assert.True(collaborative.IsLocked && collaborative.IsCollaborative && collaborative.IsCloudProject);
            var shared = Cloud(FileStatus.Standard, SolutionStatus.Shared);
            Assert.False(shared.IsLocked);
            Assert.True(shared.IsShared);
        }

        [Fact]
        public void AFolderIsNoProjectAndRemovesOnlyItsOwnItems()
        {
            // An entry built from a name alone is a folder: no project, and no last-changed text.
            var folder = new ItemViewModel("Folder");
            var item = Cloud(FileStatus.Standard, SolutionStatus.Activ);
            folder.SubItems.Add(item);
            Assert.False(folder.IsProject);
            Assert.Null(folder.LastChangedText);
            Assert.Equal("Folder", folder.Name);

            // Assert.Throws matches the exact type, so an entry that is not among the folder's
            // SubItems must raise a plain Exception, not a subclass. Removing its own entry
            // empties SubItems and also leaves that entry's Name null.
            Assert.Throws<ArgumentNullException>(() => folder.Remove(null));
            Assert.Throws<Exception>(() => folder.Remove(Cloud(FileStatus.Standard, SolutionStatus.Activ)));
            folder.Remove(item);
            Assert.Empty(folder.SubItems);
            Assert.Null(item.Name);
        }
    }
}
