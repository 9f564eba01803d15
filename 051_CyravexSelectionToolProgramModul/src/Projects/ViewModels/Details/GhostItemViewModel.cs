/*
 * Backs the placeholder entry that offers to create or paste instead of showing a real item. Its
 * Identifiable carries only the name to display. The commands open the context bar, navigate to
 * the NewDevice module, paste through the business paste command, or ask for a group name in a
 * modal popup and then create the group under the selected project. Every command except paste can
 * always run.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Modules.Projects.ValueObjects;
using Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Popups;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;
using BusinessPasteCommand = Cyravex.Base.Prism.SelectionTool.Commands.Business.PasteCommand;

namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details
{
	/// <summary>
	/// Ein <see cref="ProjectItemViewModelBase" />, welche das Anlegen eines neuen Projects/Group durch klick signalisiert.
	/// </summary>
	public class GhostItemViewModel : ProjectItemViewModelBase
	{
		public GhostItemViewModel(string name) : base(new Identifiable {Name = name})
		{
			CreateCommands();
		}

		public DelegateCommand InserNewCommand { get; set; }

		public DelegateCommand OpenNewDeviceCommand { get; set; }

		public DelegateCommand PasteCommand { get; set; }

		public DelegateCommand ShowNewGroupPopupCommand { get; set; }

		private void CreateCommands()
		{
			InserNewCommand = new DelegateCommand(OnInserNewCommandExecute, OnInserNewCommandCanExecute);
			PasteCommand = new DelegateCommand(OnPasteCommandExecute, OnPasteCommandCanExecute);
			OpenNewDeviceCommand = new DelegateCommand(
												OnOpenNewDeviceCommandExecute,
												OnOpenNewDeviceCommandCanExecute);
			ShowNewGroupPopupCommand = new DelegateCommand(
												OnShowNewGroupPopupCommandExecute,
												OnShowNewGroupPopupCommandCanExecute);
		}

		private void CreateNewGroup(string userDefinedGroupName)
		{
			var selectedProject = BusinessStateClient.GetSelectedProject();
			// Without a selected project there is no target for the new group, so nothing is
			// created.
			if (null == selectedProject)
			{
				return;
			}

			var defaultName = TextAppComponent.GetText("PortView.Group.Group");

			// An empty default text means nothing is created, even if the user typed a name.
			if (string.IsNullOrEmpty(defaultName))
			{
				return;
			}

			// The popup is prefilled from the same text key. If the user keeps that default text
			// unchanged, null is passed as ProjectName; any other entry is passed as typed.
			var name = defaultName.Equals(userDefinedGroupName) ? null : userDefinedGroupName;

			var command = new CreateProjectCommand
			{
				ProjectName = name,
				Target = selectedProject
			};

			command.Execute(null);
		}

		#region OnInserNewCommand

		private static bool OnInserNewCommandCanExecute()
		{
			return true;
		}

		private void OnInserNewCommandExecute()
		{
			ShowContextMenuBar = true;
			Messenger.Publish(new ContextBarMessage(this));
		}
		#endregion OnInserNewCommand

		#region OnOpenNewDeviceCommand

		private static bool OnOpenNewDeviceCommandCanExecute()
		{
			return true;
		}

		private void OnOpenNewDeviceCommandExecute()
		{
			GotoModule("NewDevice");
		}

		#endregion OnOpenNewDeviceCommand

		#region OnPasteCommand

		private bool OnPasteCommandCanExecute()
		{
			// A new business paste command is built for each check and for each run, so every
			// decision comes from a fresh instance.
			var command = new BusinessPasteCommand();
			return command.CanExecute(null);
		}

		private void OnPasteCommandExecute()
		{
			var command = new BusinessPasteCommand();
			command.Execute(null);
		}

		#endregion OnPasteCommand

		#region OnShowNewGroupPopupCommand

		private static bool OnShowNewGroupPopupCommandCanExecute()
		{
			return true;
		}

		private void OnShowNewGroupPopupCommandExecute()
		{
			var viewmodel = new NewGroupViewModel();
			var result = PopupService.ShowModal<Views.Popups.NewGroupView>(viewmodel, null);
			// Any close state other than Create, for example cancelling, ends here without
			// creating a group.
			if (result.ResultState != PopupCloseStates.Create)
			{
				return;
			}

			var name = viewmodel.GroupName;
			CreateNewGroup(name);
		}

		#endregion OnShowNewGroupPopupCommand
	}
}
