namespace Cyravex.State
{
	/// <summary>
	/// A key mapping transition that fires on triggers of type <typeparamref name="TTrigger"/>.
	/// </summary>
	public interface IKeyValuesTransition<TTrigger, TKey> : IKeyValuesTransition<TKey>, ITransition<TTrigger>
	{
	}
}
