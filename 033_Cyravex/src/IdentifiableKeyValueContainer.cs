using System;
using System.Diagnostics;
using System.Runtime.Serialization;

using Cyravex;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents a container of key-value-pairs that can be accessed by key and index and that has a unique identifier.</para>
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Id={Id}")]
  public class IdentifiableKeyValueContainer<TId, TKey, TValue> : KeyValueContainer<TKey, TValue>, IIdentifiableKeyValueContainer<TId, TKey, TValue>
  {
    const string IdKey = "ContainerId";

    /// <summary>
    /// The Id is generated once, at construction, so an instance always has one unless the flag
    /// constructor is used.
    /// </summary>
    public IdentifiableKeyValueContainer(IKeyGenerator<TId> idGenerator, IValueConverter<TId, TValue> idConverter)
    {
      IdConverter = idConverter;
      Id = idGenerator.GenerateKey();
    }
    public IdentifiableKeyValueContainer(IKeyGenerator<TId> idGenerator, IValueConverter<TId, TValue> idConverter, bool initializeId)
    {
      IdConverter = idConverter;
      // With initializeId false the Id keeps default(TId) until it is set, and all such containers
      // compare equal.
      if (initializeId) Id = idGenerator.GenerateKey();
    }

    /// <summary>
    /// Restores the base state and the Id written by <see cref="GetObjectData"/>, if one was written;
    /// IdConverter stays null after deserialization.
    /// </summary>
    protected IdentifiableKeyValueContainer(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      var entries = info.GetEnumerator();
      while (entries.MoveNext())
      {
        if (entries.Name == IdKey)
          Id = (TId)entries.Value;
      }
    }

    protected override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(IdKey, Id, typeof(TId));
    }

    public static bool operator ==(IdentifiableKeyValueContainer<TId, TKey, TValue> left, IdentifiableKeyValueContainer<TId, TKey, TValue> right)
    {
      // Two null operands are equal, and a null left operand never calls Equals.
      if (ReferenceEquals(left, null)) return ReferenceEquals(right, null);
      return left.Equals(right);
    }

    public static bool operator !=(IdentifiableKeyValueContainer<TId, TKey, TValue> left, IdentifiableKeyValueContainer<TId, TKey, TValue> right)
    {
      if (ReferenceEquals(left, null)) return !ReferenceEquals(right, null);
      return !left.Equals(right);
    }

    /// <summary>
    /// Equality and the hash code come only from Id, so changing Id while the instance sits in a
    /// hashed collection loses it there.
    /// </summary>
    public virtual TId Id { get; set; }

    #region Fields

    protected IValueConverter<TId, TValue> IdConverter { get; private set; } 

    #endregion

    #region IEquatable

    /// <summary>
    ///   <para>Indicates whether the current instance and another <see cref="IIdentifiableKeyValueContainer{TId, TKey, TValue}"/> are equal.</para>
    /// </summary>
    /// <param name="other">Another <see cref="IIdentifiableKeyValueContainer{TId, TKey, TValue}"/> to compare.</param>
    /// <returns>Returns true if the current instance is equal to the <paramref name="other"/> instance.</returns>
    public bool Equals(IIdentifiableKeyValueContainer<TId, TKey, TValue> other)
    {
      // This == binds to the interface type and so compares references; it does not recurse into
      // the overloaded operator.
      if (other == null)
        return false;

      // Only the Id is compared; the stored keys and values are ignored. A null Id throws here
      // when TId is a reference type.
      return Id.Equals(other.Id);
    }

    #endregion

    #region <Object> Overrides

    /// <summary>
    ///   <para>Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="IIdentifiableKeyValueContainer{TId, TKey, TValue}"/>.</para>
    /// </summary>
    /// <param name="obj">The <see cref="System.Object"/> to compare to the current <see cref="IIdentifiableKeyValueContainer{TId, TKey, TValue}"/>.</param>
    /// <returns>Returns true if the specified <see cref="System.Object"/> is equal to the current <see cref="IIdentifiableKeyValueContainer{TId, TKey, TValue}"/>.</returns>
    public override bool Equals(object obj)
    {
      return Equals(obj as IIdentifiableKeyValueContainer<TId, TKey, TValue>);
    }

    /// <summary>
    ///   <para>Returns the hash code of the <typeparamref name="TId"/> of this instance.</para>
    /// </summary>
    public override int GetHashCode()
    {
      // A null Id throws here when TId is a reference type.
      return Id.GetHashCode();
    }

    #endregion
  }
}
