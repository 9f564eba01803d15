/*
 * Popup view model that shows the import log's file name and offers a command to reveal the log
 * file in Windows Explorer. Refresh creates the command and Reset drops it, so the command exists
 * only between those calls.
 */
using System;
using System.Diagnostics;
using System.IO;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Logging;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import.Popups
{
	class ImportLogViewModel : BasePopupViewModel
	{
		private readonly string _logFilePath;
		private readonly ILogger _logger;

		public ImportLogViewModel(string logFilePath, ILogger logger)
		{
			_logFilePath = logFilePath;

			_logger = logger;
		}

		public string LogFileName
		{
			get
			{
				// Gives only the file part, e.g. C:\Logs\import.log yields import.log; returns
				// null when no path was given.
				return string.IsNullOrEmpty(_logFilePath) ? null : Path.GetFileName(_logFilePath);
			}
		}

		public DelegateCommand OpenLogFilePathCommand { get; private set; }

		#region CommandLogic

		private bool OnOpenLogFilePathCommandCanExecute()
		{
			return !string.IsNullOrEmpty(_logFilePath) && File.Exists(_logFilePath);
		}

		private void OnOpenLogFilePathCommandExecute()
		{
			// Checked again because the file may have been removed since CanExecute was evaluated;
			// in that case nothing happens.
			if (!File.Exists(_logFilePath))
			{
				return;
			}

			//Start windows explorer with /select parameter to mark the given file
			try
			{
				// The path is quoted so that a path with spaces stays one argument, e.g.
				// /select,"C:\My Logs\import.log". A failure to start the process is logged, not
				// thrown.
				Process.Start("explorer.exe", @"/select,""" + _logFilePath + @"""");
			}
			catch (Exception ex)
			{
				_logger.Error(new Exception("file path could not open.", ex), this);
			}
		}

		#endregion

		#region BaseView methods

		public override void Refresh()
		{
			base.Refresh();
			RegistCommands();
		}

		#endregion

		#region Prism methods

		protected override void RegistCommands()
		{
			base.RegistCommands();

			OpenLogFilePathCommand = new DelegateCommand(OnOpenLogFilePathCommandExecute, OnOpenLogFilePathCommandCanExecute);
		}

		protected override void UnregistCommands()
		{
			base.UnregistCommands();

			OpenLogFilePathCommand = null;
		}

		public override void Reset()
		{
			UnregistCommands();
			base.Reset();
		}

		#endregion
	}
}
