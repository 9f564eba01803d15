namespace Cyravex.State
{
	/// <summary>
	/// Represents a special <see cref="ITransitionBase"/> which has a <see cref="IValuesState"/> as source.
	/// </summary>
	public interface IValuesTransition : ITransitionBase
	{
		/// <summary>
		/// Hides the base Source with the narrower IValuesState type.
		/// </summary>
		IValuesState Source { get; set; }
	}
}
