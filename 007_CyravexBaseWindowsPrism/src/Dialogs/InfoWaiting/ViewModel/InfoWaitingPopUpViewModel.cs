/*
 * View model of the waiting popup. It holds the title and the changeable action text, and it
 * offers a cancel command only when a ProcessInformation was given. InfoWaitingPopUpService
 * creates one view model per start, subscribes to its CancelSignal, and disposes it on stop.
 */
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Microsoft.Practices.Prism.Commands;



namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.ViewModel
{
	public class InfoWaitingPopUpViewModel : DialogViewModelBase
	{
		private const string InfoWaitingPopUp = nameof(InfoWaitingPopUp);
		private const string ProcessAbort = "Process.Abort";
		private string _actionText;
		private bool _withoutGui;



		public InfoWaitingPopUpViewModel(string titleText, string actionText, bool withoutGui, ProcessInformation processInformation)
			: base(InfoWaitingPopUp)
		{
TitleText = titleText;
			ProcessInformations = processInformation;
			ActionText = actionText;
			WithoutGui = withoutGui;

			RegistCommands();
		}



		public string ActionText
		{
			get
			{
				return _actionText;
			}
			set
			{
				_actionText = value;
				RaisePropertyChanged(() => ActionText);
			}
		}

		internal ProcessInformation ProcessInformations { get; private set; }
		
		public string TitleText { get; private set; }

		public bool WithCancelation
		{
get
{
return ProcessInformations != null;
}
		}

		public bool WithoutGui
		{
			get
			{
				return _withoutGui;
			}
			set
			{
				if (value.Equals(_withoutGui))
				{
					return;
				}
				_withoutGui = value;
				RaisePropertyChanged(() => WithoutGui);
			}
		}



		/// <summary>
		/// Sets ToBeClosed and clears the texts and the command once the service stops the popup.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			ToBeClosed = true;
			TitleText = null;
			ActionText = null;
			CancelCommand = null;
		}



		private bool OnCancelCommandCanExecute()
		{
			// Cancel is disabled once the exit signal is already Cancel, so a second cancel click
			// does nothing.
			return WithCancelation && ExitSignal != CommandSignals.Cancel;
		}



		private void OnCancelCommandExecute()
		{
			// The action text changes to the abort message before the signal is raised, and the
			// signal carries whether AutoClose is set.
			ActionText = TextProvider.GetText(ProcessAbort);
			RaiseCommandSignal(CommandSignals.Cancel, ProcessInformations != null && ProcessInformations.AutoClose);
			RaisePropertyChanged(() => ExitSignal);
		}



		public sealed override void RegistCommands()
		{
			base.RegistCommands();

			CancelCommand = new DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
		}
	}
}
