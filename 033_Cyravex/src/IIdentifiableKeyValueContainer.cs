using System;

namespace Cyravex
{
  /// <summary>
  ///   <para>A key-value container with a unique identifier, equal to another one of the same identifier.</para>
  /// </summary>
  public interface IIdentifiableKeyValueContainer<TId, TKey, TValue>
    : IKeyValueContainer<TKey, TValue>,
      IIdentifiable<TId>,
      IEquatable<IIdentifiableKeyValueContainer<TId, TKey, TValue>>
  {
  }
}
