using System;
using System.IO;
using Cyravex.Logging;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;
using Process = System.Diagnostics.Process;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Popups
{
    /// <summary>ViewModel for the migration log popup</summary>
    internal class MigrationLogViewModel : BasePopupViewModel
    {
        #region Fields
        private readonly string _logFilePath;
        private readonly ILogger _logger;
        #endregion

        #region Properties
        /// <summary>Gets the name of the log file.</summary>
        /// <value>The name of the log file.</value>
        public string LogFileName => !string.IsNullOrEmpty(_logFilePath) ? Path.GetFileName(_logFilePath) : null;

        /// <summary>Gets or sets the open log file path command.</summary>
        /// <value>The open log file path command.</value>
        public DelegateCommand OpenLogFilePathCommand { get; private set; }
        #endregion

        #region Methods

        /// <summary>Initializes a new instance of the <see cref="MigrationLogViewModel" /> class.</summary>
        /// <param name="logFilePath">The log files path.</param>
        /// <param name="logger">The logger.</param>
        public MigrationLogViewModel(string logFilePath, ILogger logger)
        {
            _logFilePath = logFilePath;
            _logger = logger;
        }

        /// <summary>Checks, if the open log file path command can be executed.</summary>
        /// <returns>True if the path exists, otherwise false.</returns>
        private bool OnOpenLogFilePathCommandCanExecute()
        {
            // This is evaluated only when the command is created or re-queried. The execute
            // handler therefore checks again, in case the file was removed in between.
            return !string.IsNullOrEmpty(_logFilePath) && File.Exists(_logFilePath);
        }

        /// <summary>Executes the open log file path command.</summary>
        private void OnOpenLogFilePathCommandExecute()
        {
            if (!File.Exists(_logFilePath))
            {
                return;
            }
            try
            {
                // The "/select," argument opens Explorer on the containing folder with the log
                // file highlighted.
                Process.Start("explorer.exe", "/select," + _logFilePath);
            }
            catch(Exception ex)
            {
                // A failure to start Explorer is logged, not rethrown, so the popup stays usable.
                _logger.Error(new Exception("file path could not open.", ex), this);
            }
        }

        /// <summary>Refreshes this popup view model.</summary>
        public override void Refresh()
        {
            base.Refresh();
            // The command is rebuilt on every refresh, because Reset nulls it through
            // UnregistCommands.
            RegistCommands();
        }

        /// <summary>Registers the commands.</summary>
        protected override void RegistCommands()
        {
            base.RegistCommands();
            OpenLogFilePathCommand = new DelegateCommand(OnOpenLogFilePathCommandExecute, OnOpenLogFilePathCommandCanExecute);
        }

        /// <summary>Unregists the commands.</summary>
        protected override void UnregistCommands()
        {
            base.UnregistCommands();
            OpenLogFilePathCommand = null;
        }

        /// <summary>Resets the popups viewmodel.</summary>
        public override void Reset()
        {
            // Commands are removed before the base reset runs.
            UnregistCommands();
            base.Reset();
        }
        #endregion
    }
}
