using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using JetBrains.Annotations;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel
{
	/// <summary>
	/// ViewModel for the device list of a project
	/// </summary>
	public class ProjectDevicePropertiesProjectViewModel : ViewModelBase
	{
		#region Private Fields
		private readonly Identifiable _currentItem;
		private readonly ProjectDevicePropertiesModel _projectDevicePropertiesModel;
		private DeviceOverviewItemViewModel _selectedDeviceItem;
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectDevicePropertiesProjectViewModel"/> class.
		/// </summary>
		public ProjectDevicePropertiesProjectViewModel(ProjectDevicePropertiesModel projectDevicePropertiesModel, Identifiable currentItem)
		{
			_projectDevicePropertiesModel = projectDevicePropertiesModel;
			_currentItem = currentItem;
			// Commands are created before the list is built so that the command properties are
			// already set when the view first binds.
			CreateCommands();
			InitDeviceList();
		}
		#endregion

		#region public functions and properties

		/// <summary>
		/// Gets the device overview items.
		/// </summary>
		/// <value>
		/// The device overview items.
		/// </value>
		[UsedImplicitly]
		public ObservableCollection<DeviceOverviewItemViewModel> DeviceOverviewItems { get; private set; }

		/// <summary>
		/// Gets the double click on device command.
		/// </summary>
		/// <value>
		/// The double click on device command.
		/// </value>
		[UsedImplicitly]
		public DelegateCommand<DeviceOverviewItemViewModel> DoubleClickOnDeviceCommand { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is locked.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
		/// </value>
		public bool IsLocked
		{
			// This is read on every access and never cached, so the lock state follows the current
			// item each time.
			get { return IdentifiableHelper.IsCurrentItemLocked(_currentItem); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is migratable.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is migratable; otherwise, <c>false</c>.
		/// </value>
		public bool IsMigratable
		{
			// A fresh migration-wizard command is built on every read so that its CanExecute is
			// checked against the current summary item. Any summary item that is not a Project
			// gives false without building the command.
			get { return _projectDevicePropertiesModel.SummaryItem is Project && new ShowMigrationWizardCommand { Identifiable = _projectDevicePropertiesModel.SummaryItem as Project }.CanExecute(null); }
		}
		/// <summary>
		/// Gets the migrate project command.
		/// </summary>
		/// <value>
		/// The migrate project command.
		/// </value>
		[UsedImplicitly]
		public DelegateCommand MigrateProjectCommand { get; set; }

		/// <summary>
		/// Gets the new device assistant command.
		/// </summary>
		/// <value>
		/// The new device assistant command.
		/// </value>
		[UsedImplicitly]
		public DelegateCommand NewDeviceAssistantCommand { get; private set; }

		/// <summary>
		/// Gets the new device command.
		/// </summary>
		/// <value>
		/// The new device command.
		/// </value>
		[UsedImplicitly]
		public DelegateCommand NewDeviceCommand { get; private set; }

		/// <summary>
		/// Gets or sets the selected device item.
		/// </summary>
		/// <value>
		/// The selected device item.
		/// </value>
		[UsedImplicitly]
		public DeviceOverviewItemViewModel SelectedDeviceItem
		{
			get { return _selectedDeviceItem; }
			set
			{
				// The change is raised even when the same item is set again; no equality check is
				// made.
				_selectedDeviceItem = value;
				RaisePropertyChanged(() => SelectedDeviceItem);
			}
		}
		#endregion

		#region private functions
		/// <summary>
		/// Creates the commands.
		/// </summary>
		private void CreateCommands()
		{
			NewDeviceAssistantCommand = new DelegateCommand(OnNewDeviceAssistantCommandExecute);
			NewDeviceCommand = new DelegateCommand(OnNewDeviceCommandExecute);
			DoubleClickOnDeviceCommand = new DelegateCommand<DeviceOverviewItemViewModel>(OnDoubleClickOnDeviceCommandExecute, OnDoubleClickOnDeviceCommandCanExecute);
			MigrateProjectCommand = new DelegateCommand(OnMigrateProjectCommandExecute);
		}


		/// <summary>
		/// Initializes the device list.
		/// </summary>
		private void InitDeviceList()
		{
			// The "as Project" cast yields null when the summary item is not a Project, and that
			// null is passed on to GetDevices. Every item gets its own new empty dictionary, so
			// items never share one.
			var ret = _projectDevicePropertiesModel.SolutionGraph.GetDevices(_projectDevicePropertiesModel.SummaryItem as Project).Select(device => new DeviceOverviewItemViewModel(device, _projectDevicePropertiesModel.ProductService, _projectDevicePropertiesModel.LocaleText, _projectDevicePropertiesModel.SolutionGraph, new Dictionary<string, string>(), _projectDevicePropertiesModel.Logger, _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture));
			// The query is deferred, so the device view models are created here, once per device,
			// when the collection copies the sequence.
			DeviceOverviewItems = new ObservableCollection<DeviceOverviewItemViewModel>(ret);
		}



		/// <summary>
		/// Gets a value indicating whether [on double click on device command can execute] [the specified item].
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///   <c>true</c> if [on double click on device command can execute] [the specified item]; otherwise, <c>false</c>.
		/// </returns>
		private bool OnDoubleClickOnDeviceCommandCanExecute(DeviceOverviewItemViewModel item)
		{
			return true;
		}



		/// <summary>
		/// Called when [double click on device command execute].
		/// </summary>
		/// <param name="item">The item.</param>
		private void OnDoubleClickOnDeviceCommandExecute(DeviceOverviewItemViewModel item)
		{
			// A double-click may arrive with no row under the pointer, so a null item is ignored.
			if (item == null)
			{
				return;
			}

			var device = item.Device;

			// A device message is sent only for an item that actually holds a device. Items
			// without one do nothing.
			if (null != device)
			{
				_projectDevicePropertiesModel.StateMachineClientBusiness.Process<DevicesSelectedMessage>(new DevicesSelectedMessage(this, device));
			}
		}

		/// <summary>
		/// Called when [migrate project command execute].
		/// </summary>
		private void OnMigrateProjectCommandExecute()
		{
			// Like IsMigratable, this builds a new wizard command on each call. A non-Project
			// summary item is passed on as null.
			new ShowMigrationWizardCommand { Identifiable = _projectDevicePropertiesModel.SummaryItem as Project }.Execute(null);
		}

		/// <summary>
		/// Called when [new device assistant command execute].
		/// </summary>
		private void OnNewDeviceAssistantCommandExecute()
		{
			new ShowAssistentCommand { Project = _projectDevicePropertiesModel.SummaryItem as Project }.Execute(null);
		}

		/// <summary>
		/// Called when [new device command execute].
		/// </summary>
		private void OnNewDeviceCommandExecute()
		{
			new ShowNewDeviceCommand { Project = _projectDevicePropertiesModel.SummaryItem as Project }.Execute(null);
		}

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    public override void Refresh()
    {
      // The base refresh runs first, then command states are re-queried, and only then is the
      // device list rebuilt.
      base.Refresh();

      RefreshCommands();
     
      if (DeviceOverviewItems != null)
      {
        // Each old item is disposed before the collection is cleared, because Clear only drops the
        // references and would leave the items' resources held.
        DeviceOverviewItems.ForEach(item => item.Dispose());
        DeviceOverviewItems.Clear();
      }

      // InitDeviceList assigns a new collection instead of refilling the cleared one, so the
      // change has to be announced on the next line. Without it, bound views keep showing the old,
      // now empty, collection.
      InitDeviceList();
      RaisePropertyChanged(() => DeviceOverviewItems);
    }       

		/// <summary>
		/// Refreshes the commands.
		/// </summary>
		private void RefreshCommands()
		{
			// Each command is null-checked because Refresh is public and may run before the
			// commands exist.
			if (MigrateProjectCommand != null)
			{
				MigrateProjectCommand.RaiseCanExecuteChanged();
			}
			if (NewDeviceCommand != null)
			{
				NewDeviceCommand.RaiseCanExecuteChanged();
			}
			if (NewDeviceAssistantCommand != null)
			{
				NewDeviceAssistantCommand.RaiseCanExecuteChanged();
			}
			if (DoubleClickOnDeviceCommand != null)
			{
				// Can-execute is always true for this command, so raising this only makes the
				// bound views query it again.
				DoubleClickOnDeviceCommand.RaiseCanExecuteChanged();
			}
		}
		#endregion
	}
}
