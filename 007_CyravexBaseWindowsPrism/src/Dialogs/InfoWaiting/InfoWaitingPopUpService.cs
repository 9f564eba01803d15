/*
 * Shows a waiting popup on its own STA thread for a limited time and stops it when its timer
 * elapses, when the user cancels, or when a caller stops it. The caller's thread, the timer thread
 * and the popup thread share the timer and the view model under one lock. Each start creates a new
 * timer and view model and then spawns the popup thread. Each stop disposes both and sets them to
 * null. Pause saves the interval and the texts before stopping, and Resume starts again from them.
 * WaitingStateChanged reports each step to listeners.
 */
using System;
using System.Threading;
using System.Timers;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.View;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.ViewModel;
using Cyravex.Logging;
using Cyravex.Text;

using Timer = System.Timers.Timer;



namespace Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting
{
	public class InfoWaitingPopUpService : IInfoWaitingPopUpService
	{
		private readonly IDialogService _dialogService;
		private readonly ILogger _logger;
		/// <summary>
		/// Guards _timer and _infoWaitingPopUpViewModel. The lock is reentrant, so StopWaitingPopUp
		/// can be called while it is already held.
		/// </summary>
		private readonly object _syncRoot = new object();
		private string _actionText;
		private InfoWaitingPopUpViewModel _infoWaitingPopUpViewModel;
		private string _resumeActionText;
		/// <summary>
		/// The interval in milliseconds saved by Pause and reused by Resume. Nothing here clears it
		/// after a resume.
		/// </summary>
		private double _resumeRestTimer;
		private string _resumeTitle;
		private Timer _timer;
		private string _title;



		public event Action<WaitingPopupStates> WaitingStateChanged;


		public InfoWaitingPopUpService(IDialogService dialogService, ILogger logger)
		{
			_dialogService = dialogService;
			_logger = logger;
		}



		/// <summary>
		///     The callback for the timeout expiring.
		/// </summary>
		private void OnWaitingIsOver(object sender, ElapsedEventArgs e)
		{
			lock (_syncRoot)
			{
				// An Elapsed event from a timer that a later start or stop has already replaced is
				// ignored.
				if (sender != _timer)
				{
					return;
				}

				StopWaitingPopUp();
			}
		}



		private void RaiseWaitingStateChanged(WaitingPopupStates state)
		{
			WaitingStateChanged?.Invoke(state);
		}



		/// <summary>
		///     Caller for the InfoWaitingPopUpDialog.
		/// </summary>
		private void StartWaiting(InfoWaitingPopUpViewModel viewModel)
		{
			RaiseWaitingStateChanged(WaitingPopupStates.Running);
			
			// Popup runs on its own thread and can find its view model already cleared or replaced by a
			// stop that happened first.
			lock (_syncRoot)
			{
				if (viewModel == null || viewModel != _infoWaitingPopUpViewModel)
				{
					return;
				}

				viewModel.CancelSignal += OnInfoWaitingPopupCancel;
			}

			// Blocks this popup thread until the window closes, because ShowDialogInOwenThread
			// runs a dispatcher loop.
			_dialogService.ShowDialogInOwenThread<InfoWaitingPopUpView>(null, viewModel);
		}



		private void OnInfoWaitingPopupCancel()
		{
			RaiseWaitingStateChanged(WaitingPopupStates.Cancel);

			// The flag and callback are read before stopping, because StopWaitingPopUp disposes
			// the view model and sets it to null.
			bool autoClose = false;
			Action callback = null;
			if (_infoWaitingPopUpViewModel?.ProcessInformations != null)
			{
				autoClose = _infoWaitingPopUpViewModel.ProcessInformations.AutoClose;
				callback = _infoWaitingPopUpViewModel.ProcessInformations.CancelCallback;
			}

			if (autoClose)
			{
				StopWaitingPopUp();
			}

			callback?.Invoke();
		}



		private void StartWaitingPopUp(double time, string title, string actionText,
			ITextProvider<string> textProvider = null, bool withoutGui = false,
			ProcessInformation processInformation = null)
		{
			if (title == null)
			{
				throw new ArgumentNullException(nameof(title));
			}

			if (time <= 0)
			{
				throw new InfoWaitingPopUpException("Time is 0 or smaller then 0");
			}

			InfoWaitingPopUpViewModel viewModel;
			lock (_syncRoot)
			{
				// Stopping and starting inside one lock means no other thread can see the old
				// timer paired with the new view model.
				if (_timer != null && _timer.Interval >= 0)
				{
					StopWaitingPopUp();
				}

				_title = textProvider == null || string.IsNullOrEmpty(title) ? title : textProvider.GetText(title);
				_actionText = textProvider == null || string.IsNullOrEmpty(actionText)
					? actionText
					: textProvider.GetText(actionText);

				// Cut the time because windows time can have a maximum of 4294967.296. For this reason you can give the method 2147483.647 (max int/1000) and not the max value.
				if (Math.Ceiling(time) > Int32.MaxValue)
				{
					// For example, the overloads without a time pass Int32.MaxValue seconds, which
					// becomes 2,147,483,647,000 ms and is cut to 2,147,483,647 ms.
					time = Int32.MaxValue;
				}

				_timer = new Timer(time) { AutoReset = true };
				_timer.Elapsed += OnWaitingIsOver;
				_timer.Start();
				_infoWaitingPopUpViewModel = new InfoWaitingPopUpViewModel(_title, _actionText, withoutGui, processInformation);
				viewModel = _infoWaitingPopUpViewModel;
			}
			
			// WPF windows need an STA thread.
			Thread thread = new Thread(() => StartWaiting(viewModel));
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}



		/// <summary>
		/// This property is read without the lock, so from another thread it reflects whatever
		/// state it happens to see.
		/// </summary>
		public bool IsRunning => _timer != null && _timer.Interval > 0 && _infoWaitingPopUpViewModel != null;



		public void Pause()
		{
			lock (_syncRoot)
			{
				if (_infoWaitingPopUpViewModel == null)
				{
					return;
				}

				if (!IsRunning)
				{
					return;
				}

				RaiseWaitingStateChanged(WaitingPopupStates.Pause);
				_resumeActionText = _infoWaitingPopUpViewModel.ActionText;
				_resumeTitle = _infoWaitingPopUpViewModel.TitleText;
				// The timer's configured interval is saved, not the time left, so a resumed popup
				// runs for that whole interval again.
				_resumeRestTimer = _timer.Interval;

				StopWaitingPopUp();
			}
		}



		public void Resume()
		{
			if (IsRunning)
			{
				return;
			}

			if (_resumeRestTimer <= 0)
			{
				_logger.Warning(
					"WaitingPopUp can not continue because remaining time is 0. Reason may be that the WaitingPopUp has been closed.",
					this);
				return;
			}

			RaiseWaitingStateChanged(WaitingPopupStates.Resume);
			// A double argument selects the private overload, so the saved milliseconds are not
			// multiplied again. No text provider or ProcessInformation is passed on, so the saved
			// texts are shown as they are and the resumed popup offers no cancel.
			StartWaitingPopUp(_resumeRestTimer, _resumeTitle, _resumeActionText);
		}



		public void SetInfoText(string actionText, ITextProvider<string> textProvider = null)
		{
			if (!IsRunning)
			{
				return;
			}

			_infoWaitingPopUpViewModel.ActionText = textProvider == null ? actionText : textProvider.GetText(actionText);
		}



		public void StartWaitingPopUp(int time, string title, string actionText,
			ITextProvider<string> textProvider = null, ProcessInformation processInformation = null)
		{
			if (IsRunning)
			{
				_logger.Warning("The WaitingPopUp is already running.", this);
				return;
			}

			// Seconds are turned into milliseconds; for example, 5 becomes 5000.
			StartWaitingPopUp(time * 1000d, title, actionText, textProvider, false, processInformation);
		}



		public void StartWaitingPopUp(string title, string actionText, ITextProvider<string> textProvider = null,
			ProcessInformation processInformation = null)
		{
			if (IsRunning)
			{
				_logger.Warning("The WaitingPopUp is already running.", this);
				return;
			}

			// An int argument followed by a ProcessInformation selects the public seconds
			// overload, which multiplies the value by 1000 before it is clamped.
			StartWaitingPopUp(Int32.MaxValue, title, actionText, textProvider, processInformation);
		}



		public void StartWaitingPopUp(string title, ITextProvider<string> textProvider = null,
			ProcessInformation processInformation = null)
		{
			if (IsRunning)
			{
				_logger.Warning("The WaitingPopUp is already running.", this);
				return;
			}

			StartWaitingPopUp(Int32.MaxValue, title, null, textProvider, processInformation);
		}



		public void StartWaitingPopUp(bool withoutGui = true)
		{
			// Only true starts anything; this overload always runs without a window.
			if (!withoutGui)
			{
				return;
			}

			if (IsRunning)
			{
				_logger.Warning("The WaitingPopUp is already running.", this);
				return;
			}

			// The bool argument selects the private overload, so Int32.MaxValue is taken directly
			// as milliseconds.
			StartWaitingPopUp(Int32.MaxValue, string.Empty, null, null, true);
		}



		public void StopWaitingPopUp()
		{
			lock (_syncRoot)
			{
				if (!IsRunning)
				{
					return;
				}

				// Both events are raised while the lock is held, so handlers run under it.
				RaiseWaitingStateChanged(WaitingPopupStates.Closing);

				_timer.Elapsed -= OnWaitingIsOver;
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
				_infoWaitingPopUpViewModel.Dispose();
				_infoWaitingPopUpViewModel = null;

				RaiseWaitingStateChanged(WaitingPopupStates.Closed);
			}
		}
	}
}
