using System.Collections;
using System.Collections.Generic;

namespace Cyravex.State
{
	/// <summary>
	/// Represents a special state where each key should be added to it.
	/// </summary>
	public partial interface IInputKeyValuesState
	{
		/// <summary>
		/// Untyped access to the input keys, for callers without TKey.
		/// </summary>
		IEnumerator GetInputKeysEnumerator();
	}

	/// <summary>
	/// Represents a special state where each key should be added to it.
	/// </summary>
	public partial interface IInputKeyValuesState<TKey> : IInputKeyValuesState, IResetable<object>
	{
		#region Properties

		/// <summary>
		/// Mutable list; the state is also resettable through IResetable&lt;object&gt;.
		/// </summary>
		IList<TKey> InputKeys { get; }

		#endregion
	}
}
