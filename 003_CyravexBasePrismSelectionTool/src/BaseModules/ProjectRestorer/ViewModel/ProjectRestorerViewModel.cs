/*
 * Lists the autosaved project files that the autosave service reports, newest first, and lets the
 * user open one, save it elsewhere or delete it. LoadData rebuilds the Projects collection from
 * the service each time, so every command ends by reloading rather than editing the list in place.
 * Each project name is read from the file's XML by finding the first Solution node and taking its
 * Name attribute or, failing that, an older key/value property. Opening a project, or saving one
 * whose file exists, also removes it from the autosave set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Xml;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer.ViewModel
{
  internal class ProjectRestorerViewModel : ViewModelBase, IProjectRestorerPresenter
  {
    private ObservableCollection<ProjectViewModel> _projects;

    /// <summary>
    /// The commands and the list both exist as soon as the instance is built, so a bound view sees
    /// both at once.
    /// </summary>
    internal ProjectRestorerViewModel()
    {
      RegistCommands();
      LoadData();
    }


    public DelegateCommand<ProjectViewModel> DeleteCommand { get; private set; }

    public DelegateCommand<ProjectViewModel> LoadCommand { get; private set; }

    public ObservableCollection<ProjectViewModel> Projects
    {
      get { return _projects; }
      set
      {
        // The check compares against the current instance. LoadData always builds a new
        // collection, so every reload raises the notification.
        if (Equals(value, _projects)) return;
        _projects = value;
        RaisePropertyChanged(() => Projects);
      }
    }

    public DelegateCommand<ProjectViewModel> SaveCommand { get; private set; }

    private bool DeleteCommandCanExecute(ProjectViewModel viewModel)
    {
      return true;
    }

    private void DeleteCommandExecute(ProjectViewModel viewModel)
    {
      // The list is rebuilt from the service afterwards, so a removed entry disappears from the
      // view.
      DeleteFile(viewModel.FilePath);
      LoadData();
    }

    private static void DeleteFile(string path)
    {
      var serviceLocator = ServiceLocator.Current.GetInstance<IAutoSaveService>();
      // When no autosave service resolves, the null-conditional call silently skips the removal.
      serviceLocator?.RemoveAutoSaveDocument(new[] { path });
    }

    public override void Dispose()
    {
      Reset();
    }

    private static string GetNamePropertyNew(XElement solutionNode)
    {
      return solutionNode.GetAttributeValue("Name");
    }

    private static string GetNamePropertyOld(XElement solutionNode)
    {
      // Example: a properties child holding an element with <key>Name</key><value>Pump</value>
      // yields "Pump". A missing step anywhere in the chain yields an empty string.
      var nameValue = solutionNode.Element("properties")?.Elements().FirstOrDefault(
        prop =>
        {
          var key = prop.Element("key");
          return key != null && (key.Value == "Name");
        })?.Element("value")?.Value ?? string.Empty;

      return nameValue;
    }

    private static string GetProjectName(string filePath)
    {
      try
      {
        // Any load or parse exception gives an empty name, so an unreadable file is still listed,
        // just without a name.
        var xElement = XElement.Load(filePath);
        var solutionNode = GetSolutionNode(xElement);
        if (solutionNode == null) return string.Empty;

        var result = GetNamePropertyNew(solutionNode);
        if (string.IsNullOrEmpty(result))
        {
          result = GetNamePropertyOld(solutionNode);
        }

        return result;
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Retrieves the solution node from the given XElement, if it exists.
    /// </summary>
    /// <remarks>As the solution node can be nested in different parent nodes, this method should be executed recursively to iterate the entire xml tree.</remarks>
    private static XElement GetSolutionNode(XElement xElement)
    {
      // The element itself is checked before its children, giving a depth-first preorder search.
      // LocalName is compared, so namespaces are ignored.
      if (xElement.Name.LocalName == "node" || xElement.Name.LocalName == "n")
      {
        var nodeType = xElement.Attribute("Type");
        if (nodeType != null && nodeType.Value == "Solution")
        {
          return xElement;
        }
      }
      // the solution node can be nested in different parent nodes, 
      // so the outer nodes shouldn't be looked over
      foreach (var solutionNode in xElement.Elements().Select(GetSolutionNode))
      {
        if (solutionNode != null)
        {
          return solutionNode;
        }
      }

      return null;
    }

    private static bool LoadCommandCanExecute(ProjectViewModel viewModel)
    {
      return true;
    }

    private void LoadCommandExecute(ProjectViewModel viewModel)
    {
      // A missing file only refreshes the list. Nothing is opened and the dialog stays open.
      if (File.Exists(viewModel.FilePath) == false)
      {
        // user has manually deleted the file
        // => do nothing
        LoadData();
        return;
      }

      // With both flags false, the autosave path is neither added to recent files nor made the
      // current file.
      var fileOpenCommand = new FileOpenCommand {FilePath = viewModel.FilePath, AddInRecentFiles = false, ApplyAsCurrentFile = false};
      fileOpenCommand.Execute(null);

      // Removal happens only after Execute has returned.
      DeleteFile(viewModel.FilePath); // File is not an autosave anymore.

      RaiseCloseDialog?.Invoke();

      var stateMachineService = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
      stateMachineService?.Process(new PortalModuleSelectedTechMessage(this, "Projects"));
    }

    private void LoadData()
    {
      var autoSaveService = ServiceLocator.Current.GetInstance<IAutoSaveService>();
      var projects = new List<ProjectViewModel>();
      foreach (var autoSaveDocument in autoSaveService.GetAutoSaveDocuments())
      {
        var fileInfo = new FileInfo(autoSaveDocument);
        var projectName = GetProjectName(autoSaveDocument);
        projects.Add(new ProjectViewModel(projectName, fileInfo.CreationTime, autoSaveDocument));
      }

      // Example: files created at 10:00 and 11:30 are listed with 11:30 first.
      projects = projects.OrderByDescending(item => item.DateTime).ToList();

      Projects = new ObservableCollection<ProjectViewModel>(projects);
    }

    public override void Refresh()
    {
      LoadData();
    }

    private void RegistCommands()
    {
      LoadCommand = new DelegateCommand<ProjectViewModel>(LoadCommandExecute, LoadCommandCanExecute);
      SaveCommand = new DelegateCommand<ProjectViewModel>(SaveCommandExecute, SaveCommandCanExecute);
      DeleteCommand = new DelegateCommand<ProjectViewModel>(DeleteCommandExecute, DeleteCommandCanExecute);
    }

    public override void Reset()
    {
    }

    private bool SaveCommandCanExecute(ProjectViewModel viewModel)
    {
      return true;
    }

    private void SaveCommandExecute(ProjectViewModel viewModel)
    {
      // If the user cancels the dialog, nothing is copied, removed or reloaded.
      var dialog = ServiceLocator.Current.GetInstance<Windows.Prism.Dialogs.IDialogService>().CreateSaveFileDialog("tia", "tia-File");
      if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      {
        return;
      }
      if (File.Exists(viewModel.FilePath))
      {
        // The save dialog has already confirmed replacing an existing target, so it is overwritten.
        File.Copy(viewModel.FilePath, dialog.FileName, true);
        // If the source file no longer exists, the copy and the removal are both skipped and only
        // the list reloads.
        DeleteFile(viewModel.FilePath);
      }

      LoadData();
    }

    /// <summary>
    /// Raised after a successful load so the hosting dialog can close. The null-conditional invoke
    /// tolerates having no subscribers.
    /// </summary>
    public event Action RaiseCloseDialog;
  }
}
