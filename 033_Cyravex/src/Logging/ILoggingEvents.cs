namespace Cyravex.Logging
{
	/// <summary>
	/// Exposes one event, whose delegate type is nested in LoggingEvents.
	/// </summary>
	public interface ILoggingEvents
	{
		#region Events

		/// <summary>
		/// Occurs to signal an logging event.
		/// </summary>
		event LoggingEvents.LoggingEvent LoggingEvent;

		#endregion
	}
}
