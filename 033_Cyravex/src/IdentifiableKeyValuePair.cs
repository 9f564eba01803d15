/*
 * Mutable holder that pairs an identifier with a key and a value.
 */
namespace Cyravex
{
    public class IdentifiableKeyValuePair<TId, TKey, TValue> : IIdentifiable<TId>, IReadOnlyIdentifiable<TId>
    {
        #region Constructors
        /// <summary>
        /// All three properties keep their default values until set.
        /// </summary>
        public IdentifiableKeyValuePair()
        {

        }

        public IdentifiableKeyValuePair(TId id, TKey key, TValue value)
        {
            this.Id = id;
            this.Key = key;
            this.Value = value;
        }
        #endregion
        public TId Id { get; set; }
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
