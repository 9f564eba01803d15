using System;
using System.Runtime.Serialization;

namespace Cyravex
{
  /// <summary>
  ///   <para>An <see cref="IdentifiableKeyValueContainer{TId, TKey, TValue}"/> of string keys and object values.</para>
  /// </summary>
  [Serializable]
  public class IdentifiableKeyValueContainer<TId> : IdentifiableKeyValueContainer<TId, string, object>
  {
    public IdentifiableKeyValueContainer(IKeyGenerator<TId> idGenerator, IValueConverter<TId, object> idConverter)
      : base(idGenerator, idConverter)
    {
    }

    protected IdentifiableKeyValueContainer(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
