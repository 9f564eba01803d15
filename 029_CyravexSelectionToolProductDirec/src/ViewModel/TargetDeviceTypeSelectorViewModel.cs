using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
	/// <summary>
	/// Viewmodel for the target device types.
	/// </summary>
	/// <seealso cref="Cyravex.Base.Windows.Prism.DialogViewModelBase" />
	public class TargetDeviceTypeSelectorViewModel : DialogViewModelBase
	{
		#region Fields

		private string _selectedDeviceType;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TargetDeviceTypeSelectorViewModel"/> class.
		/// </summary>
		/// <param name="moduleNameId">The module name id.</param>
		/// <param name="availableDeviceTypes">The available device types.</param>
		public TargetDeviceTypeSelectorViewModel(string moduleNameId, IEnumerable<string> availableDeviceTypes) : base(moduleNameId)
		{
			AvailableDeviceTypes = availableDeviceTypes;
			// The first available type is preselected; with an empty list it stays null and the
			// close command cannot run.
			SelectedDeviceType = AvailableDeviceTypes.FirstOrDefault();
			RegistCommands();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the available device types.
		/// </summary>
		/// <value>The available device types.</value>
		public IEnumerable<string> AvailableDeviceTypes { get; private set; }

		/// <summary>
		/// Gets or sets the selected device type.
		/// </summary>
		/// <value>The selected device type.</value>
		public string SelectedDeviceType
		{ get { return _selectedDeviceType; } set { if (Equals(_selectedDeviceType, value)) return; _selectedDeviceType = value; RaisePropertyChanged(() => SelectedDeviceType); CloseCommand?.RaiseCanExecuteChanged(); } }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is finished.
		/// </summary>
		/// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
		public bool IsFinished { get; set; }

		#endregion Properties

		#region Methodes

		private bool CanFinish()
		{
			// An empty or null device type blocks finishing.
			return !string.IsNullOrEmpty(SelectedDeviceType);
		}

		private void OnCloseCommandExecute()
		{
			// Guards against execution when CanExecute was not re-queried.
			if (!CanFinish())
				return;

			// IsFinished is set before the OK signal so that listeners see it as finished.
			IsFinished = true;
			RaiseCommandSignal(CommandSignals.OkSignal, false);
			ToBeClosed = true;
		}

		/// <summary>
		/// Defines all commands and adds them to the collection to register them
		/// in the command bar.
		/// </summary>
		public override void RegistCommands()
		{
			base.RegistCommands();

			// Close doubles as the OK action and is enabled only with a selected device type.
			CloseCommand = new DelegateCommand(OnCloseCommandExecute, CanFinish);
			CancelCommand = new DelegateCommand(() =>
			{
				RaiseCommandSignal(CommandSignals.CancelSignal);
				ToBeClosed = true;
			}, () => true);
		}

		/// <summary>
		/// Releases this instance.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// Cleared after the base dispose; setting null also raises a property change and a
			// re-query of the close command.
			SelectedDeviceType = null;
			AvailableDeviceTypes = null;
		}

		#endregion Methodes
	}
}
