/*
 * An IResultWorker that runs nothing: event subscriptions are discarded, so no handler is ever
 * called. Its methods only set flags.
 */
using System;
using System.ComponentModel;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
	public class DefaultResultWorker : IResultWorker
	{
		public event EventHandler<DoWorkEventArgs> DoWork
		{
			// Empty accessors drop every subscriber.
			add {}
			remove {}
		}

		public event EventHandler<RunWorkerCompletedEventArgs> RunWorkerCompleted
		{
			add {}
			remove {}
		}

		public bool CancellationPending { get; set; }
		public bool IsBusy { get; private set; }
		public bool WorkerSupportsCancellation { get; set; }

		public void CancelAsync()
		{
			CancellationPending = true;
		}

		public void Dispose() {}

		public void RunWorkerAsync()
		{
			// Nothing clears IsBusy again after this call.
			IsBusy = true;
		}
	}
}
