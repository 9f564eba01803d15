/*
 * Caches a CanExecute answer that is computed once on a background STA task. Callers get false
 * while the check is pending and the cached value afterwards. On completion, CanExecuteChanged is
 * raised on the WPF dispatcher so the owner can make controls query again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Cyravex.Threading.Tasks;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
	public class DelayedCanExecuteImplementation
	{
		private readonly object _lockObject = new object();
		private bool? _cachedCanExecuteResult;
		private bool _isCheckingCanExecute;

		public bool CheckExecuteAsync { get; set; }

		public bool CanExecute<T>(Func<T, bool> checkAction, object parameter)
		{
			// With asynchronous checking off, the delegate runs inline on every call and nothing
			// is cached.
			if (!CheckExecuteAsync)
			{
				return checkAction((T)parameter);
			}

			//! return cached result
			if (_cachedCanExecuteResult != null)
			{
				return _cachedCanExecuteResult.Value;
			}

			lock (_lockObject)
			{
				//! this check is run in the meantime, grey out the button
				if (_isCheckingCanExecute)
				{
					return false;
				}

				// The flag is set under the lock, so only one background check runs at a time and
				// concurrent callers get false.
				_isCheckingCanExecute = true;
			}

			Task.Factory.StartNew(() =>
								  {
									 try
									 {
										 // The parameter of the call that started the check
										 // decides the cached answer, which is then returned for
										 // every parameter until it is cleared.
										 _cachedCanExecuteResult = checkAction((T)parameter);
										 RaiseCanExecuteChanged();
									 }
									 finally
									 {
										 lock (_lockObject)
										 {
											 // The flag is reset in finally so that a throwing
											 // check does not block later ones; the cache stays
											 // null, so the next call starts a new check.
											 _isCheckingCanExecute = false;
										 }
									 }
								  }, CancellationToken.None, TaskCreationOptions.None, StaTaskScheduler.Default)
					.ConfigureAwait(false);

			return false;
		}

		public void ClearResult()
		{
			lock (_lockObject)
			{
				// Clearing is skipped while a check runs, which keeps the cache intact when the
				// completion event itself leads to ClearResult.
				if (_isCheckingCanExecute == false)
				{
					_cachedCanExecuteResult = null;
				}
            }
		}

		private void RaiseCanExecuteChanged()
		{
			//! dont notify command about new CanExecute status, when system is closing
			if (Application.Current.Dispatcher.HasShutdownStarted)
			{
				return;
			}

			// Invoke blocks the background task until the handlers have run on the UI thread.
			Application.Current.Dispatcher.Invoke(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
		}

		public event EventHandler CanExecuteChanged;
	}
}
