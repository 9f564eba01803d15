namespace Cyravex.Undo
{
	/// <summary>
	/// Add is 0, so an unset ActionType reads as Add.
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// An element has been added.
		/// </summary>
		Add,

		/// <summary>
		/// An element has been changed.
		/// </summary>
		Change,

		/// <summary>
		/// An element has been removed.
		/// </summary>
		Remove
	}
}
