/*
 * Runs the load and save popup. InitLoadSaveDialog fetches services from the service locator and
 * registers the commands. It then either saves or closes the active file at once, or builds a
 * ContentViewModel for an Open or SaveAs dialog and subscribes to its events. Changes on that
 * content refresh the command states and can start a local save. The LoadSave command then sends
 * the user's choice to opening, cloud saving or local saving, and each of these passes the path to
 * a file command and closes the popup. Every service field is filled only by InitLoadSaveDialog,
 * so it must run before any other member that uses them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.IO;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Transaction;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Cyravex.Base.Prism.SelectionTool.AppComponent;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
    public class LoadSavePopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Resource keys; they are turned into display text through _textProvider.GetText.
        /// </summary>
        private const string SaveAsDialogHeader = "LoadSave.Dialog.Header.SaveAsProject";
        private const string SaveAsLocaleInternetBrokenTitle = "LoadSave.Dialog.SaveLocal.InternetBroken.Title";
        private const string SaveAsLocaleInternetBrokenText = "LoadSave.Dialog.SaveLocal.InternetBroken.Text";
        private const string OpenAsDialogHeader = "LoadSave.Dialog.Header.OpenProject";
        private const string ConfirmOverrideText = "LoadSave.Confirm.Override.Text";
        private const string ConfirmOverrideHeader = "LoadSave.Confirm.Override.Header";
        private const string SaveAsInvalidNameTitle = "LoadSave.SaveLocal.InvalidName.Title";
        private const string SaveAsInvalidNameText = "LoadSave.SaveLocal.InvalidName.Text";

        /// <summary>
        /// Only this dependency comes through the constructor. The other fields below are set by
        /// DefineServices.
        /// </summary>
        private readonly ITextProvider<string> _textProvider;
        private IAppComponent _appComponent;
        private IAppSettings _appSettings;
        private IChangeTrackingService _changeTrackingService;
        private ICommercialService _commercialService;
        private IDialogService _dialogService;
        private IPopupService _popupService;
        private ISolutionGraph _solutionGraph;


        public LoadSavePopupViewModel(ITextProvider<string> textProvider)
        {
            _textProvider = textProvider;
        }


        public DelegateCommand LoadSaveCommand { get; set; }
        public ContentViewModel LoadSaveContent { get; private set; }
        public string ModuleName { get; set; }


        private void CloseProject(string tiaFilePath)
        {
            new FileCloseCommand().Execute(tiaFilePath);
        }

        /// <summary>
        /// Sets the popup header. Open and SaveAs get a localized title, Save and Close get an
        /// empty one, and any other value throws.
        /// </summary>
        public void DefineModuleName(LoadSaveActions loadSaveAction)
        {
            switch (loadSaveAction)
            {
                case LoadSaveActions.Open:
                    ModuleName = _textProvider.GetText(OpenAsDialogHeader);
                    break;
                case LoadSaveActions.Save:
                case LoadSaveActions.Close:
                    ModuleName = string.Empty;
                    break;
                case LoadSaveActions.SaveAs:
                    ModuleName = _textProvider.GetText(SaveAsDialogHeader);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Invalied value of project action (VALUE: {0})", loadSaveAction));
            }
        }

        /// <summary>
        /// If ServiceLocator.Current is null, the method returns early and every service field
        /// keeps its previous value, which is null on first use.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
                return;

            _dialogService = serviceLocator.GetInstance<IDialogService>();
            _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
            _appSettings = serviceLocator.GetInstance<IAppSettings>();
            _appComponent = serviceLocator.GetInstance<IAppComponent>();
            _changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _popupService = serviceLocator.GetInstance<IPopupService>();
        }

        /// <summary>
        /// The handlers are detached before the content is disposed, so the content can no longer
        /// call back into this popup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (LoadSaveContent != null)
            {
                LoadSaveContent.PropertyChanged -= OnLoadSaveContentChanged;
                LoadSaveContent.ProjectOpening -= OnProjectOpening;
                LoadSaveContent.Dispose();
            }
        }

        /// <summary>
        /// Maps the stored setting string to a FileTypes value. Any unrecognised or missing value
        /// falls back to Recent.
        /// </summary>
        private FileTypes GetFiletypeBySettings()
        {
            switch (_appSettings.DefaultSaveLocation)
            {
                case "FileTypes_Recent":
                    return FileTypes.Recent;
                case "FileTypes_Local":
                    return FileTypes.Local;
                case "FileTypes_Cloud":
                    return FileTypes.Cloud;
                default:
                    return FileTypes.Recent;
            }
        }


        /// <summary>
        /// Returns the action that was actually carried out, because Save can turn into SaveAs.
        /// Example: Save with fileType Cloud while the active file is "a.tia" fails
        /// MatchTargetPlattform, so the SaveAs dialog opens on the Cloud type and SaveAs is
        /// returned.
        /// </summary>
        public LoadSaveActions InitLoadSaveDialog(LoadSaveActions loadSaveAction, FileTypes? fileType)
        {
            DefineServices();
            RegistCommands();

            switch (loadSaveAction)
            {
                case LoadSaveActions.Save:
                    // A direct save happens only when the open file's extension fits the requested
                    // type. An empty path or a mismatch falls through to the SaveAs dialog.
                    if (MatchTargetPlattform(fileType, _appComponent.FileProperties.ActivTiaFilePath))
                    {
                        // A cloud file with no internet connection asks the user first. No closes
                        // the popup without saving; Yes switches the type to Local and opens the
                        // SaveAs dialog.
                        if (Path.GetExtension(_appComponent.FileProperties.ActivTiaFilePath) == ".tiacloud" && !_commercialService.CheckInternetConnection())
                        {
                            var dialogResult = _dialogService.ShowMessageBox(this, _textProvider.GetText(SaveAsLocaleInternetBrokenText),
                                                                             _textProvider.GetText(SaveAsLocaleInternetBrokenTitle),
                                                                             MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (dialogResult == MessageBoxResult.No)
                            {
                                ClosePopup(PopupCloseStates.Close);
                                return loadSaveAction;
                            }
                            fileType = FileTypes.Local;
                        }
                        else
                        {
                            SaveProject(_appComponent.FileProperties.ActivTiaFilePath);
                            return loadSaveAction;
                        }
                    }
                    // Continues into the Open/SaveAs case, which builds the dialog with the SaveAs
                    // action.
                    loadSaveAction = LoadSaveActions.SaveAs;
                    goto case LoadSaveActions.Open;
                case LoadSaveActions.Close:
                    // Close acts at once and never shows the dialog.
                    CloseProject(_appComponent.FileProperties.ActivTiaFilePath);
                    return loadSaveAction;
                case LoadSaveActions.Open:
                case LoadSaveActions.SaveAs:
                    LoadSaveContent = new ContentViewModel(loadSaveAction, fileType)
                    {
                        ShowInPortalView = false
                    };

                    // The handlers are attached before Refresh, so any change that Refresh raises
                    // already reaches this popup.
                    LoadSaveContent.PropertyChanged += OnLoadSaveContentChanged;
                    LoadSaveContent.ProjectOpening += OnProjectOpening;

                    LoadSaveContent.Refresh();

                    // The default location from settings applies only when no type was given, for
                    // SaveAs, or for Save when no file is open.
                    if (fileType == null && (String.IsNullOrEmpty(_appComponent.FileProperties.ActivTiaFilePath) && loadSaveAction == LoadSaveActions.Save || loadSaveAction == LoadSaveActions.SaveAs))
                    {
                        // If the content raises a change for this property, the handler runs now.
                        // With a setting of FileTypes_Local in SaveAs mode, that starts the local
                        // save right away.
                        LoadSaveContent.SelectedProjectType = GetFiletypeBySettings();
                    }
                    return loadSaveAction;
                default:
                    throw new ArgumentOutOfRangeException("loadSaveAction", loadSaveAction, null);
            }
        }


        /// <summary>
        /// A converted or repaired file, or any tracked change, counts as modified. Missing
        /// FileProperties counts as unmodified.
        /// </summary>
        private bool IsProjectModified()
        {
            if (_appComponent.FileProperties == null)
                return false;

            if (_appComponent.FileProperties.FileVersionConvertedOrRepaired)
                return true;

            if (_changeTrackingService.Manager.HasSubjectChanged)
                return true;

            return false;
        }

        /// <summary>
        /// With a path but no target, the result is true. ".tia" matches only Local and ".tiacloud"
        /// matches only Cloud. An empty path, or any other extension including different letter
        /// case such as ".TIA", gives false.
        /// </summary>
        private bool MatchTargetPlattform(FileTypes? targetPlattform, string tiaFilePath)
        {
            if (String.IsNullOrEmpty(tiaFilePath)) return false;

            if (targetPlattform == null) return true;

            switch (Path.GetExtension(tiaFilePath))
            {
                case ".tia":
                    if (targetPlattform != FileTypes.Local)
                        return false;
                    break;
                case ".tiacloud":
                    if (targetPlattform != FileTypes.Cloud)
                        return false;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Cancel and Close are always enabled, and both close the popup with the Cancel state.
        /// </summary>
        protected override bool OnCancelCommandCanExecute()
        {
            return true;
        }

        protected override void OnCancelCommandExecute()
        {
            ClosePopup(PopupCloseStates.Cancel);
        }

        protected override bool OnCloseCommandCanExecute()
        {
            return true;
        }

        protected override void OnCloseCommandExecute()
        {
            ClosePopup(PopupCloseStates.Cancel);
        }

        /// <summary>
        /// Enabled only when a project name is entered, when cloud is not chosen while logged out,
        /// and when a local Open has a selected file.
        /// </summary>
        private bool OnLoadSaveCommandCanExecute()
        {
            if (String.IsNullOrEmpty(LoadSaveContent?.ProjectName))
                return false;

            if (LoadSaveContent.SelectedProjectType == FileTypes.Cloud && LoadSaveContent.IsCloudLogout)
                return false;

            if (FileTypes.Local == LoadSaveContent.SelectedProjectType
                && LoadSaveActions.Open == LoadSaveContent.LoadSaveAction
                && LoadSaveContent.SelectedFileItem == null)
            {
                return false;
            }
            return true;
        }

        private void OnLoadSaveCommandExecute()
        {
            // Save and Close were already carried out in InitLoadSaveDialog, so they need nothing
            // here.
            switch (LoadSaveContent.LoadSaveAction)
            {
                case LoadSaveActions.Open:
                    OpenProject();
                    break;
                case LoadSaveActions.SaveAs:
                    SaveAsProject();
                    break;
                case LoadSaveActions.Save:
                case LoadSaveActions.Close:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Invalied value of project action (VALUE: {0})", LoadSaveContent.LoadSaveAction));
            }
        }


        /// <summary>
        /// Only these property names matter. The others are ignored without refreshing the
        /// commands.
        /// </summary>
        private void OnLoadSaveContentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "ProjectName":
                case "SelectedFileItem":
                case "IsCloudLogout":
                    RefreshCommands();
                    break;
                case "SelectedProjectType":
                    // Switching to Local during SaveAs starts the local save at once with the
                    // current solution's name. With no selected item this opens the file dialog.
                    if (FileTypes.Local == LoadSaveContent.SelectedProjectType
                        && LoadSaveActions.SaveAs == LoadSaveContent.LoadSaveAction)
                    {
                        var solution = _solutionGraph.GetSolution();
                        SaveAsProject(solution?.Name);
                    }
                    RefreshCommands();
                    break;
            }
        }

        /// <summary>
        /// The content signals that a project is opening, and the popup closes.
        /// </summary>
        private void OnProjectOpening()
        {
            ClosePopup(PopupCloseStates.Close);
        }

        private void OpenProject()
        {
            if (LoadSaveContent.SelectedFileItem == null)
                return;

            // Folders and locked projects are ignored without any message.
            if (!LoadSaveContent.SelectedFileItem.IsProject || LoadSaveContent.SelectedFileItem.IsLocked)
                return;

            // Wait blocks the calling thread until the returned task finishes.
            LoadSaveContent.OpenProjectCommand.Execute(LoadSaveContent.SelectedFileItem).Wait();
        }


        /// <summary>
        /// LoadSaveCommand is null until RegistCommands runs, hence the null-conditional calls.
        /// </summary>
        protected override void RefreshCommands()
        {
            base.RefreshCommands();
            CloseCommand?.RaiseCanExecuteChanged();
            CancelCommand?.RaiseCanExecuteChanged();
            LoadSaveCommand?.RaiseCanExecuteChanged();
        }

        protected override void RegistCommands()
        {
            base.RegistCommands();
            LoadSaveCommand = new DelegateCommand(OnLoadSaveCommandExecute, OnLoadSaveCommandCanExecute);
        }

        /// <summary>
        /// Executes the save as cloud project.
        /// </summary>
        private void SaveAsCloudProject()
        {
            // A selected project whose name equals the entered name needs the user to confirm the
            // overwrite. Answering No leaves the popup open and saves nothing.
            if (LoadSaveContent.SelectedFileItem != null && LoadSaveContent.SelectedFileItem.Name == LoadSaveContent.ProjectName && LoadSaveContent.SelectedFileItem.IsProject)
            {
                var dialogResult = _dialogService.ShowMessageBox(this, String.Format(_textProvider.GetText(ConfirmOverrideText), LoadSaveContent.ProjectName), _textProvider.GetText(ConfirmOverrideHeader), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (dialogResult == MessageBoxResult.Yes)
                {
                    SaveAsCloudProjectExecute();
                }
                return;
            }
            // A second overwrite check looks for the current solution's id in the cloud list. If
            // that entry also has the entered name, the same confirmation is shown.
            var solution = _solutionGraph.GetSolution();
            var existingProject = LoadSaveContent.CloudProjects.FirstOrDefault(item => item.ProjectId == solution.Id);
            if (existingProject != null && existingProject.Name == LoadSaveContent.ProjectName)
            {
                var dialogResult = _dialogService.ShowMessageBox(this, String.Format(_textProvider.GetText(ConfirmOverrideText), LoadSaveContent.ProjectName), _textProvider.GetText(ConfirmOverrideHeader), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (dialogResult == MessageBoxResult.Yes)
                {
                    SaveAsCloudProjectExecute();
                }
                return;
            }
            if (existingProject != null)
            {
                // The solution is already in the cloud under another name, so it gets a new key
                // and the entered name. Notifications are off during the change and switched back
                // on afterwards.
                solution.NotificationEnabled = false;
                SolutionGraphHelper.ChangedBusinessId(_solutionGraph, solution, KeyGenerator.GenerateKey());
                solution.Name = LoadSaveContent.ProjectName;
                solution.NotificationEnabled = true;
            }
            // The name check is reached only on the path without an overwrite. An invalid name
            // shows a warning and the popup stays open.
            if (!PathHelper.IsValidFileName(LoadSaveContent.ProjectName))
            {
                _dialogService.ShowMessageBox(this, String.Format(_textProvider.GetText(SaveAsInvalidNameText), LoadSaveContent.ProjectName), _textProvider.GetText(SaveAsInvalidNameTitle), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            SaveAsCloudProjectExecute();
        }

        /// <summary>
        /// Executes the save as cloud project execute.
        /// </summary>
        private void SaveAsCloudProjectExecute()
        {
            // The cloud save goes through a temporary file. Path.GetTempPath ends with a
            // separator, so a name of "Plant" gives "<temp>Plant.tiacloud".
            var filePath = Path.GetTempPath() + LoadSaveContent.ProjectName + ".tiacloud";
            new FileSaveAsCommand().Execute(filePath);
            ClosePopup(PopupCloseStates.Close);
        }


        private void SaveAsLocalFile(string projectName)
        {
            string filePath;
            // Without a selected item, a save dialog opens, starting from the most recent "tia"
            // project. Cancelling returns and leaves the popup open.
            if (LoadSaveContent.SelectedFileItem == null)
            {
                var lastProject = _appSettings.GetRecentProjects("tia").FirstOrDefault();
                var projectFile = lastProject != null ? lastProject.Path : string.Empty;
                var dialog = _dialogService.CreateSaveFileDialog("tia", _textProvider.GetText("AppComponent.TiaFile"), projectFile, projectName);
                var result = dialog.ShowDialog();

                if (result != System.Windows.Forms.DialogResult.OK)
                    return;

                filePath = dialog.FileName;

                var executableFolder = AssemblyHelper.GetEntryAssemblyFolder();
                // A target inside the program's own folder only shows a warning, and the save
                // still goes ahead.
                if (filePath.Contains(executableFolder))
                {
                    var title = _textProvider.GetText("Save.LocalFile.ExecutableFolder.Title");
                    var text = _textProvider.GetText("Save.LocalFile.ExecutableFolder.Text");

                    _popupService.ShowMessage(title, text, PopupButtons.Ok, PopupIcon.Warning);
                }
            }
            else
            {
                // With a selected item, its path is reused and no overwrite prompt is shown.
                filePath = LoadSaveContent.SelectedFileItem.FilePath;
            }
            new FileSaveAsCommand().Execute(filePath);

            ClosePopup(PopupCloseStates.Close);
        }

        /// <summary>
        /// Saves the project.
        /// </summary>
        private void SaveAsProject(string projectName = null)
        {
            // Guards the call from the SelectedProjectType handler, where content may not exist
            // yet.
            if (LoadSaveContent == null)
                return;

            switch (LoadSaveContent.SelectedProjectType)
            {
                case FileTypes.Cloud:
                    // A cloud save needs a name, and without one it returns silently.
                    if (String.IsNullOrEmpty(LoadSaveContent.ProjectName))
                        return;
                    SaveAsCloudProject();
                    break;
                case FileTypes.Local:
                    SaveAsLocalFile(projectName);
                    break;
                case FileTypes.Recent:
                    // Recent items may be either kind, so the selected item's own type picks the
                    // cloud or local path. Without a selected item the local path is used.
                    if (LoadSaveContent.SelectedFileItem != null && LoadSaveContent.SelectedFileItem.IsCloudProject)
                    {
                        if (String.IsNullOrEmpty(LoadSaveContent.ProjectName))
                            return;
                        SaveAsCloudProject();
                    }
                    else
                        SaveAsLocalFile(projectName);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("project type has invalid value (VALUE: {0})", LoadSaveContent.SelectedProjectType));
            }
        }

        /// <summary>
        /// Saves to the active path with no dialog, then closes the popup.
        /// </summary>
        private void SaveProject(string tiaFilePath)
        {
            new FileSaveCommand().Execute(tiaFilePath);
            ClosePopup(PopupCloseStates.Close);
        }
    }
}
