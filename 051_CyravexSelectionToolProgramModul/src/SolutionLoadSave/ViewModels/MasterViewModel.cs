/*
 * The module view model for "SolutionLoadSave" shows an Open-mode ContentViewModel in the portal
 * view. Construction starts a background cleanup of old .tiacloud files. Refresh replaces the
 * content and announces the change, and Reset disposes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
    public class MasterViewModel : ModuleViewModelBase
    {
        public const string ApplikationModuleName = "SolutionLoadSave";
        public MasterViewModel() : base(ApplikationModuleName)
        {
            RemoveOldTempFiles();
        }

        public ContentViewModel LoadSaveContent { get; private set; }


        public override void Refresh()
        {
            base.Refresh();

            // ShowInPortalView is true here, while the popup builds its content with false.
            LoadSaveContent = new ContentViewModel(LoadSaveActions.Open, null)
            {
                ShowInPortalView = true
            };
            RaisePropertyChanged(() => LoadSaveContent);
        }

        private void RemoveOldTempFiles()
        {
            // The task is not awaited, so the constructor returns at once. An exception from
            // listing or deleting stays inside the task.
            Task.Run(() =>
            {
                var path = ContentViewModel.GetTiaTemporaryRootPath();
                if (String.IsNullOrEmpty(path) || !Directory.Exists(path))
                    return;

                // Cut-off is two days before now. A file last accessed 49 hours ago is deleted,
                // and one accessed 47 hours ago is kept.
                var currentDateTime = DateTime.Now.AddDays(-2);
                var oldTempFiles = Directory.GetFiles(path, "*.tiacloud").Select(file => new FileInfo(file)).Where(file => file.LastAccessTime <= currentDateTime).ToList();
                foreach (var tempFile in oldTempFiles)
                    File.Delete(tempFile.FullName);
            });
        }

        public override void Reset()
        {
            base.Reset();
            // Null-conditional, because Reset can run before any Refresh has created content.
            LoadSaveContent?.Dispose();
        }
    }
}
