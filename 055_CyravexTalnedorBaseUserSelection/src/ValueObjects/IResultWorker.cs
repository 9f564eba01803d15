using System;
using System.ComponentModel;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
    /// <summary>
    /// The part of a BackgroundWorker the result calculation uses.
    /// </summary>
    public interface IResultWorker : IDisposable
    {
        event EventHandler<DoWorkEventArgs> DoWork;

        event EventHandler<RunWorkerCompletedEventArgs> RunWorkerCompleted;

        bool CancellationPending { get; }

        bool IsBusy { get; }

        bool WorkerSupportsCancellation { get; set; }

        void CancelAsync();

        void RunWorkerAsync();
    }
}
