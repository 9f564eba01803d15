using System;
using System.Runtime.Serialization;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents a weak reference, which references an object while still allowing for it to be reclaimed by garbage collection.</para>
  /// </summary>
  /// <typeparam name="T">The type to reference.</typeparam>
  [Serializable]
  public class WeakReference<T> : WeakReference where T : class
  {
    /// <summary>
    ///   <para>Initializes a new <see cref="WeakReference{T}"/> instance, referencing the specified object.</para>
    /// </summary>
    /// <param name="target"><typeparamref name="T"/>, the object to reference.</param>
    public WeakReference(T target) : base(target) { }

    /// <summary>
    ///   <para>Initializes a new <see cref="WeakReference{T}"/> instance, referencing the specified object and using the given tracking resurrection.</para>
    /// </summary>
    /// <param name="target"><typeparamref name="T"/>, the object to reference.</param>
    /// <param name="trackResurrection"><b>true</b> to track the object after finalization; <b>false</b> to track the object only until finalization.</param>
    public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection) { }

    /// <summary>
    /// Needed so the serializable subclass can be rebuilt from a stream.
    /// </summary>
    protected WeakReference(SerializationInfo info, StreamingContext context) : base(info, context) { }

    #region Properties

    public new T Target
    {
      get
      {
        // A target of another type throws InvalidCastException. After collection the result is
        // null, so check it once and keep the local.
        return (T)base.Target;
      }
      set
      {
        // Not type-checked, but the constructors only accept T.
        base.Target = value;
      }
    }
    #endregion
  }
}
