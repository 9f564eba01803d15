/*
 * Declares a disposable logger that takes messages by severity, each with the calling instance,
 * and exposes them as an observable Logs collection beside LogPath. Error, Info and Warning accept
 * text or an exception; Fatal takes only an exception and Security only text.
 */
using System;
using System.Collections.ObjectModel;

namespace Cyravex.Logging
{
	public interface ILogger : IDisposable
	{
		#region Fields.Properties

		string LogPath { get; }

		ObservableCollection<Log> Logs { get; }

		#endregion

		#region Events

		/// <summary>
		/// Raised with the exception when reading the log file fails.
		/// </summary>
		event Action<Exception> ReadLogFileExceptionFire;

		#endregion

		#region Methods

		void Error(string exceptionText, object classInstance);

		void Error(Exception exception, object classInstance);

		void Fatal(Exception exception, object classInstance);

		void Info(string infoText, object classInstance);

		void Info(Exception exception, object classInstance);

		void Security(string infoText, object classInstance);

		void Warning(string warningText, object classInstance);

		void Warning(Exception exception, object classInstance);

		#endregion
	}
}
