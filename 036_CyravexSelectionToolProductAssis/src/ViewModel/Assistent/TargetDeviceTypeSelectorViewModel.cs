/*
 * Holds a dialog's choice of one entry from a given list of device-type names and preselects the
 * first one. The close command is enabled only while the selection is non-empty. Closing marks the
 * dialog finished, signals Close and asks to be closed. Cancel signals Cancel and asks to be
 * closed without setting the finished flag.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Windows.Prism;
using Microsoft.Practices.Prism.Commands;


namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent
{
    public class TargetDeviceTypeSelectorViewModel : DialogViewModelBase
    {
		private string _selectedDeviceType;

		public TargetDeviceTypeSelectorViewModel(string moduleNameId, IEnumerable<string> availableDeviceTypes)
			: base(moduleNameId)
		{
			AvailableDeviceTypes = availableDeviceTypes;
			// An empty list leaves the selection null, so closing stays disabled until a type is
			// chosen.
			SelectedDeviceType = AvailableDeviceTypes.FirstOrDefault();

			RegistCommands();
		}
	    
		public IEnumerable<string> AvailableDeviceTypes { get; private set; }

		public string SelectedDeviceType
		{
			get { return _selectedDeviceType; }
			set
			{
				if (Equals(_selectedDeviceType, value))
					return;

				_selectedDeviceType = value;
				RaisePropertyChanged(() => SelectedDeviceType);

                // The null-conditional call allows for the constructor assigning the selection
                // before RegistCommands creates the CanFinish-bound command.
                CloseCommand?.RaiseCanExecuteChanged();
			}
		}

	    public bool IsFinished { get; set; }

	    private bool CanFinish()
	    {
	        return !string.IsNullOrEmpty(SelectedDeviceType);
	    }

	    private void OnCloseCommandExecute()
	    {
	        // Repeats the CanExecute test, so a direct Execute with no selection does nothing.
	        if (!CanFinish())
	            return;

	        IsFinished = true;
			RaiseCommandSignal(CommandSignals.Close);
			ToBeClosed = true;
	    }

	    public override void RegistCommands()
        {
            base.RegistCommands();

            CloseCommand = new DelegateCommand(OnCloseCommandExecute, CanFinish);
            CancelCommand = new DelegateCommand(() =>
            {
				RaiseCommandSignal(CommandSignals.Cancel);
				ToBeClosed = true;
            }, () => true);
        }

	    public override void Dispose()
	    {
	        base.Dispose();
	        SelectedDeviceType = null;
	        AvailableDeviceTypes = null;
	    }
    }
}
