using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;

using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;
using Cyravex.ComponentModel;

namespace Cyravex
{
  /// <summary>
  ///   <para>Holds key-value pairs in an observable dictionary and reports their changes as ObjectChanged.</para>
  /// </summary>
  [Serializable]
  public class KeyValueContainer<TKey, TValue> : IKeyValueContainer<TKey, TValue>, ISerializable, IDisposable
  {
    const string PropertiesKey = "Properties";

    public KeyValueContainer()
    {
      Initialize();
    }

    /// <summary>
    /// Restores the pairs written by <see cref="GetObjectData"/>, if any were written.
    /// </summary>
    protected KeyValueContainer(SerializationInfo info, StreamingContext context)
    {
      Initialize();
      if (info == null) throw new ArgumentNullException("info");
      var entries = info.GetEnumerator();
      while (entries.MoveNext())
      {
        if (entries.Name == PropertiesKey)
          Properties.Add((KeyValuePair<TKey, TValue>[])entries.Value);
      }
    }

    [field: NonSerialized]
    public event ObjectChangedEventHandler ObjectChanged;

    public ObservableDictionary<TKey, TValue> Properties { get; private set; }

    /// <summary>
    /// The clone has the same type and its own copy of the pairs, but no ObjectChanged listeners.
    /// </summary>
    public virtual object Clone()
    {
      var clone = (KeyValueContainer<TKey, TValue>)MemberwiseClone();
      clone.ObjectChanged = null;
      clone.Initialize();
      Properties.CopyTo(clone.Properties);
      return clone;
    }

    /// <summary>
    /// Detaches the pair notifications and all ObjectChanged listeners.
    /// </summary>
    public void Dispose()
    {
      Properties.CollectionChanged -= OnPropertiesCollectionChanged;
      ObjectChanged = null;
    }

    protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue(PropertiesKey, Properties.ToArray());
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      GetObjectData(info, context);
    }

    void Initialize()
    {
      Properties = new ObservableDictionary<TKey, TValue>();
      Properties.CollectionChanged += OnPropertiesCollectionChanged;
    }

    protected virtual void OnObjectChanged(object sender, ObjectChangedEventArgs e)
    {
      var handler = ObjectChanged;
      if (handler != null) handler(sender, e);
    }

    protected virtual void OnPropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      OnObjectChanged(this, new ObjectChangedEventArgs(this, sender, e));
    }

    /// <summary>
    /// Copies the pairs of another container into this one; keys only present here are kept.
    /// </summary>
    public virtual void Update(object obj)
    {
      var container = obj as IKeyValueContainer<TKey, TValue>;
      if (container == null) throw new ArgumentException("obj is not of type IKeyValueContainer");
      container.Properties.CopyTo(Properties);
    }
  }
}
