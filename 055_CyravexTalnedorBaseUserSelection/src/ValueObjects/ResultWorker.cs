/*
 * Adapts a BackgroundWorker to IResultWorker. Its own DoWork and RunWorkerCompleted events are
 * forwarded from the inner worker with this object as sender. DoWork handlers run on a thread-pool
 * thread. RunWorkerCompleted is raised through the synchronization context captured when
 * RunWorkerAsync was called, so the caller must start work from the UI thread to get completion
 * there. The remaining properties and methods delegate directly to the inner worker.
 */
using System;
using System.ComponentModel;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
	public class ResultWorker : IResultWorker
    {
		private readonly BackgroundWorker _backgroundWorker;

        public ResultWorker()
        {
            _backgroundWorker = new BackgroundWorker();
			// Hooked once here, so subscribers added to this object's events later are still
			// reached through the forwarding handlers.
			_backgroundWorker.DoWork += OnDoWork;
			_backgroundWorker.RunWorkerCompleted += OnRunWorkerCompleted;
        }

        #region << Events >>

		public event EventHandler<DoWorkEventArgs> DoWork;
		public event EventHandler<RunWorkerCompletedEventArgs> RunWorkerCompleted;

        #endregion << Events >>

        #region << Properties >>

	    public bool CancellationPending
	    {
	        get
	        {
	            return _backgroundWorker.CancellationPending;
	        }
	    }

	    public bool IsBusy
	    {
	        get
	        {
	            return _backgroundWorker.IsBusy;
	        }
	    }

	    public bool WorkerSupportsCancellation
	    {
	        get
	        {
	            return _backgroundWorker.WorkerSupportsCancellation;
	        }
	        set
	        {
	            _backgroundWorker.WorkerSupportsCancellation = value;
	        }
	    }

        #endregion << Properties >>

        #region << Methods >>

	    /// <summary>
	    /// BackgroundWorker throws InvalidOperationException here unless WorkerSupportsCancellation
	    /// is true.
	    /// </summary>
	    public void CancelAsync()
	    {
	        _backgroundWorker?.CancelAsync();
        }

        /// <summary>
        /// Only detaches the forwarding handlers; after this, work started on the inner worker
        /// raises nothing through this object.
        /// </summary>
        public void Dispose()
        {
            if (_backgroundWorker != null)
            {
                _backgroundWorker.DoWork -= OnDoWork;
                _backgroundWorker.RunWorkerCompleted -= OnRunWorkerCompleted;
            }
        }

		private void OnDoWork(object sender, DoWorkEventArgs e)
		{
			DoWork?.Invoke(this, e);
		}

		private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			RunWorkerCompleted?.Invoke(this, e);
		}

		public void RunWorkerAsync()
	    {
	        // BackgroundWorker throws InvalidOperationException if it is already busy.
	        _backgroundWorker?.RunWorkerAsync();
	    }

        #endregion << Methods >>
	}
}
