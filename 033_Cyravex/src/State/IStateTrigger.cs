namespace Cyravex.State
{
	/// <summary>
	/// Represents a trigger which is handled at an <see cref="IState"/>.
	/// </summary>
	public interface IStateTrigger
	{
		#region Properties

		/// <summary>
		/// Gets the sender of this trigger.
		/// </summary>
		object Sender { get; }

		#endregion
	}
}
