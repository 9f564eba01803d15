/*
 * Drives the editions manager screen: a list of EditionViewModel rows plus commands that act on a
 * chosen row or on the whole list. Refresh rebuilds the rows from IEditionsService, and the copy,
 * delete and import commands call it afterwards. Edit and New do not edit anything themselves;
 * they raise EditEdition for a host to open an editor, and Close is raised for the host to close
 * the screen. Export and import move an edition directory to and from a zip archive through
 * IZipService and report the outcome in message boxes. The shortcut command places a desktop link
 * that starts the program with a given edition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.IO.Zip;
using Cyravex.SelectionTool.Program.Modules.Editions.Views.Manager;
using Cyravex.Windows.Prism;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using MessageBox = System.Windows.MessageBox;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Manager
{
    public class EditionsManagerViewModel : ModuleViewModelBase
    {
        internal const string CloseSignalChanged = "CloseSignal";
        public const string ApplikationModuleName = "EditionsManager";

        private bool _closeSignal;
        private IEnumerable<EditionViewModel> _editions;

        #region Constructors

        public EditionsManagerViewModel() : base(ApplikationModuleName)
        {
            // Commands exist right after construction, but Editions stays null until Refresh is
            // first called.
            RegistCommands();
        }

        #endregion Constructors

        #region Properties

        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        public IEnumerable<EditionViewModel> Editions
        {
            get { return _editions; }
            set
            {
                // Refresh always supplies a new list, so this reference check never suppresses the
                // notification after a refresh.
                if (Equals(value, _editions))
                    return;

                _editions = value;
                RaisePropertyChanged(() => Editions);
            }
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<EditionViewModel> CopyCommand { get; private set; }
        public DelegateCommand<EditionViewModel> DeleteCommand { get; private set; }
        public DelegateCommand<EditionViewModel> EditCommand { get; private set; }
        public DelegateCommand<EditionViewModel> ExportCommand { get; private set; }
        public DelegateCommand ImportCommand { get; private set; }
        public DelegateCommand NewCommand { get; private set; }
        public DelegateCommand<EditionViewModel> ShortcutCommand { get; private set; }

        #endregion Properties

        #region Events

        public event Action Close;
        public event Action<Edition> EditEdition;

        #endregion Events

        #region Methods

        /// <summary>
        /// The result is materialised into a list, so each row is created once rather than on every
        /// enumeration by the view.
        /// </summary>
        private static IEnumerable<EditionViewModel> CreateEditionViewModels()
        {
            IEditionsService editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
            return editionsService.GetAllEditions().Select(edition => new EditionViewModel(editionsService, edition))
                        .ToList();
        }

        public override void Dispose()
        {
            base.Dispose();

            Reset();
        }

        /// <summary>
        /// Reads the edition name from the archive's top-level directory. A zip listing "Spring",
        /// "Spring/a.png" and "Spring/b.xml" yields "Spring". An archive with no top-level
        /// directory, or with two, yields null.
        /// </summary>
        private static string GetEditionNameFromZipFile(string zipFilePath)
        {
            List<string> mainDirectories
              = ServiceLocator.Current.GetInstance<IZipService>()
                              .GetArchiveContent(zipFilePath)
                              .ToList()
                              .Where(IsMainZipDirectory)
                              .ToList();
            // Zero or several top-level entries make the name ambiguous, so null is returned and
            // the import shows its zip error.
            if (mainDirectories.Count() != 1)
                return null;
            return mainDirectories.First();
        }

        private static bool IsMainZipDirectory(string zipContentPath)
        {
            // An entry counts as top-level only when it has no slash, backslash or dot. "Spring"
            // passes, while "Spring/a.png" and "readme.txt" fail.
            return !zipContentPath.Contains("/") && !zipContentPath.Contains("\\") && !zipContentPath.Contains(".");
        }

        private void OnCloseCommandExecute()
        {
            // With no subscriber, closing does nothing.
            if (Close != null)
                Close();
        }

        private void OnCopyCommandExecute(EditionViewModel editionViewModel)
        {
            ServiceLocator.Current.GetInstance<IEditionsService>().CopyEdition(editionViewModel.Name);
            Refresh();
        }

        private void OnDeleteCommandExecute(EditionViewModel editionViewModel)
        {
            // The second argument is passed as true to DeleteEdition. Refresh then removes the
            // row.
            ServiceLocator.Current.GetInstance<IEditionsService>().DeleteEdition(editionViewModel.Name, true);
            Refresh();
        }

        private void OnEditCommandExecute(EditionViewModel editionViewModel)
        {
            // Without a subscriber, the edition is not even loaded.
            if (EditEdition != null)
            {
                Edition edition = ServiceLocator.Current.GetInstance<IEditionsService>().GetEdition(editionViewModel.Name);
                // An edition that failed to load is not opened for editing, even if the command is
                // invoked for it.
                if (edition.IsLoadError)
                    return;
                EditEdition(edition);
            }
        }

        private void OnExportCommandExecute(EditionViewModel editionViewModel)
        {
            IDialogService dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            // A cancelled save dialog ends the export before anything is written.
            System.Windows.Forms.FileDialog saveFileDialog = dialogService.CreateSaveFileDialog("zip", "ZIP-File");
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string zipFilePath = saveFileDialog.FileName;
            try
            {
                string editionDirectoryPath = EditionHelper.GetEditionDirectoryPath(editionViewModel.Name);
                // Packs the whole edition directory into the chosen zip file.
                ZipProperties zipProperties = new ZipProperties(zipFilePath, new List<string> { editionDirectoryPath })
                  {
                    ZipAction = ZipActions.CreateCompleteFileStructure
            };
                ServiceLocator.Current.GetInstance<IZipService>().PackArchive(zipProperties);
                dialogService.ShowMessageBox(TextProvider.GetText("Editions.ExportDone.Message"),
                                             TextProvider.GetText("Editions.ExportDone.Title"), MessageBoxButton.OK,
                                             MessageBoxImage.Asterisk);
            }
            catch (Exception exception)
            {
                // The error message is the localized text with the zip path filled in, then a
                // blank line, then the exception's message.
                string message = String.Format(TextProvider.GetText("Editions.ExportError.Message"), zipFilePath)
                                 + Environment.NewLine + Environment.NewLine + exception.Message;
                string caption = TextProvider.GetText("Editions.ExportError.Title");
                dialogService.ShowMessageBox(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnImportCommandExecute()
        {
            IDialogService dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            System.Windows.Forms.FileDialog openFileDialog = dialogService.CreateOpenFileDialog("zip", "ZIP-File");
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string zipFilepath = openFileDialog.FileName;
            // The edition name must be known before unpacking, because it decides which directory
            // the archive creates.
            string editionName = GetEditionNameFromZipFile(zipFilepath);
            if (string.IsNullOrEmpty(editionName))
            {
                string fileErrorMessage = String.Format(TextProvider.GetText("Editions.ZipErrorMessage"), zipFilepath);
                string fileErrorCaption = TextProvider.GetText("Editions.ZipErrorTitle");

                dialogService.ShowMessageBox(fileErrorMessage, fileErrorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // An existing edition directory with the same name blocks the import, so an installed
            // edition is never unpacked over.
            if (Directory.Exists(EditionHelper.GetEditionDirectoryPath(editionName)))
            {
                string editionAlreadyExistsMessage = String.Format(TextProvider.GetText("Editions.EditionAlreadyExists"), editionName);
                string editionAlreadyExistsCaption = TextProvider.GetText("Editions.EditionAlreadyExists.Title");
                dialogService.ShowMessageBox(editionAlreadyExistsMessage, editionAlreadyExistsCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            try
            {
                // Unpacks into the main edition path, so the archive's single top-level directory
                // becomes the new edition's directory.
                ZipProperties zipOptions = new ZipProperties(zipFilepath, EditionHelper.GetMainEditionPath())
            {
                    ZipAction = ZipActions.CreateCompleteFileStructure
            };
                ServiceLocator.Current.GetInstance<IZipService>().UnpackArchive(zipOptions);
                dialogService.ShowMessageBox(TextProvider.GetText("Editions.ImportDone.Message"), TextProvider.GetText("Editions.ImportDone.Title"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                string importErrorMessage = String.Format(TextProvider.GetText("Editions.ImportError.Message"), zipFilepath) + Environment.NewLine + Environment.NewLine + ex.Message;
                string importErrorCaption = TextProvider.GetText("Editions.ImportError.Title");
                dialogService.ShowMessageBox(importErrorMessage, importErrorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs after a successful or a failed unpack, but not after the early returns above,
            // which change nothing on disk.
            Refresh();
        }

        private void OnNewCommandExecute()
        {
            // A new, empty Edition is handed to the host, which opens it in the same editor used
            // for existing editions.
            if (EditEdition != null)
                EditEdition(new Edition());
        }

        private void OnShortcutCommandExecute(EditionViewModel editionViewModel)
        {
            Type shellType = Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));
            // The instance is dynamic, so SpecialFolders and CreateShortcut are bound only at run
            // time.
            dynamic shell = Activator.CreateInstance(shellType);
            string editionShortCutName;

            // The empty-name entry gets a suffix built from the localized "no edition" text.
            if (string.IsNullOrEmpty(editionViewModel.Name))
            {
                string noEdition = TextProvider.GetText("Editions.NoEdition");
                editionShortCutName = String.Format(" ({0})", noEdition);
            }
            else
            {
                string editionName = editionViewModel.Name;
                // For program file "Tool.exe" and edition "Spring", if the looked-up text were
                // "Edition", the link would be named "Tool (Edition Spring).lnk".
                editionShortCutName = String.Format(" ({0} {1})", TextProvider.GetText("Editions.Edition"), editionName);
            }

            string shortCutName = Path.GetFileNameWithoutExtension(Application.ResourceAssembly.Location) + editionShortCutName + ".lnk";

            // The folder name is passed by reference as an object, as the Item call here requires.
            object special = "Desktop";
            string desktopFolderPath = shell.SpecialFolders.Item(ref special);
            string filePath = Path.Combine(desktopFolderPath, shortCutName);

            dynamic shortcut = shell.CreateShortcut(filePath);
            shortcut.TargetPath = Application.ResourceAssembly.Location;
            // The start argument for the edition is built by EditionHelper, so each shortcut
            // starts the same executable with a different edition.
            shortcut.Arguments = EditionHelper.GetEditionStartArg(editionViewModel.Name);
            shortcut.Save();
        }

        public override void Refresh()
        {
            base.Refresh();
            // The base refresh runs first, then the rows are rebuilt from the service.
            Editions = CreateEditionViewModels();
        }

        /// <summary>
        /// None of these commands has a can-execute predicate, so they are always executable. The
        /// row commands receive the EditionViewModel as their parameter.
        /// </summary>
        public void RegistCommands()
        {
            ImportCommand = new DelegateCommand(OnImportCommandExecute);
            NewCommand = new DelegateCommand(OnNewCommandExecute);
            CloseCommand = new DelegateCommand(OnCloseCommandExecute);
            DeleteCommand = new DelegateCommand<EditionViewModel>(OnDeleteCommandExecute);
            EditCommand = new DelegateCommand<EditionViewModel>(OnEditCommandExecute);
            CopyCommand = new DelegateCommand<EditionViewModel>(OnCopyCommandExecute);
            ExportCommand = new DelegateCommand<EditionViewModel>(OnExportCommandExecute);
            ShortcutCommand = new DelegateCommand<EditionViewModel>(OnShortcutCommandExecute);
        }

        #endregion Methods
    }
}
