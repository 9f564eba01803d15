/*
 * Asks for a project name and saves the current solution as a cloud file in the temp folder. The
 * constructor takes the solution from the graph and fills in its name as the default. The name is
 * compared with the existing server files to tell whether the save would overwrite the stored
 * project. On accept, a save that does not overwrite first gives the solution a new key and the
 * new name, then a save-as command writes the file and the popup closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.SolutionLoadSave.ViewModels
{
  public class SaveAsCloudViewModel : BasePopupViewModel
  {
    private const string DialogName = "LoadSave.File.Save.NewCloud";
    private IEnumerable<ServerFile> _existingCloudProjects;
    private string _newProjectName;
    private Solution _solution;
    private ISolutionGraph _solutionGraph;

    public SaveAsCloudViewModel(
      [NotNull] IEnumerable<ServerFile> existingCloudProjects,
      [NotNull] IServerFileService serverFileService,
      ISolutionGraph solutionGraph
      )
    {
      _existingCloudProjects = existingCloudProjects;
      _solutionGraph = solutionGraph;

      // Throws when the graph has no solution, so later members use _solution without a null
      // check.
      _solution = SolutionHelper.GetSolution(solutionGraph);
      if (_solution == null)
        throw new Exception("Business structure has no solution");

      NewProjectName = _solution.Name;

      RegistCommands();
    }

    public string NewProjectName
    {
      get { return _newProjectName; }
      set
      {
        _newProjectName = value;
        RaisePropertyChanged(() => NewProjectName);
        // OverrideExistingProject depends on the name, so it is raised too, and RefreshCommands
        // re-checks whether close can run.
        RaisePropertyChanged(() => OverrideExistingProject);
        RefreshCommands();
      }
    }

    public bool OverrideExistingProject
    {
      get
      {
        // For example, a stored project with the same Id named "A" gives true for "A" and false
        // for "B".
        var existingProject =
          _existingCloudProjects.FirstOrDefault(project => project.Id == _solution.Id);
        if (existingProject == null)
          return false;
        
        if (existingProject.Name != NewProjectName)
          return false;

        return true;
      }
    }

    public override void Dispose()
    {
      base.Dispose();
      _existingCloudProjects = null;
      _solutionGraph = null;
      _solution = null;
    }

    protected override void OnCancelCommandExecute()
    {
      ClosePopup(PopupCloseStates.Canceled);
    }

    protected override bool OnCloseCommandCanExecute()
    {
      // A null or empty name keeps the accept button disabled.
      return !string.IsNullOrEmpty(NewProjectName);
    }

    protected override void OnCloseCommandExecute()
    {
      if (!OverrideExistingProject)
      {
        // Notifications stay off while the Id and name change and are turned back on afterwards.
        _solution.NotificationEnabled = false;
        SolutionGraphHelper.ChangedBusinessId(_solutionGraph, _solution, KeyGenerator.GenerateKey());
        _solution.Name = NewProjectName;
        _solution.NotificationEnabled = true;
      }

      // The solution name goes straight into the temp file name.
      var cLDSolutionTempPath = Path.GetTempPath() + _solution.Name + ".tiacloud";
      new FileSaveAsCommand().Execute(cLDSolutionTempPath);
      
      ClosePopup(PopupCloseStates.Accept);
    }

    protected sealed override void RegistCommands()
    {
      base.RegistCommands();
    }
  }
}
