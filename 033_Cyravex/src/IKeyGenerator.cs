namespace Cyravex
{
    /// <summary>
    /// Interface for a key generator. Guarantees that calls
    /// to <see cref="GenerateKey"/> result in <b>unique keys</b>.
    /// </summary>
    public interface IKeyGenerator<T>
    {
        /// <summary>
        /// Generates a new unique key.
        /// </summary>
        T GenerateKey();
    }
}
