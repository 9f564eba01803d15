using System.Collections.Generic;

namespace Cyravex.State
{
	/// <summary>
	/// Fixes TKey to string and narrows Target to IKeyValuesState with new.
	/// </summary>
	public interface IKeyValuesTransition : IKeyValuesTransition<string>
	{
		/// <summary>
		/// Gets the target of this transition.
		/// </summary>
		new IKeyValuesState Target { get; set; }
	}

	/// <summary>
	/// Represents a transition which maps keys of type <typeparamref name="TKey"/> to keys of type <typeparamref name="TKey"/>.
	/// </summary>
	public interface IKeyValuesTransition<TKey> : ITransitionBase
	{
		IEnumerable<KeyValuePair<TKey, TKey>> Mappings { get; }
	}
}
