using System.Collections;
using System.Collections.Generic;

namespace Cyravex.State
{
	/// <summary>
	/// Represents a state at which key values are added.
	/// </summary>
	public partial interface IKeyValuesState : IState, IResetable<object>
	{
		#region Methods

		/// <summary>
		/// Untyped form, where one argument holds the key and the value together.
		/// </summary>
		void AddKeyValue(object keyValuePair);

		void AddKeyValue(object key, object value);

		/// <summary>
		/// Clears the stored pairs; IResetable&lt;object&gt; offers a separate reset.
		/// </summary>
		void ClearKeyValues();

		IEnumerator GetKeyValuesEnumerator();

		object GetValue(object key);

		bool HasKey(object key);

		#endregion
	}

	/// <summary>
	/// Represents a state at which key values are added.
	/// </summary>
	public partial interface IKeyValuesState<TKey> : IKeyValuesState
	{
		#region Properties

		IDictionary<TKey, object> KeyValues { get; }

		#endregion
	}
}
