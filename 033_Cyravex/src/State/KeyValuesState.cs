/*
 * Gives a state an untyped value store keyed by TKey, and the dictionary is created on first
 * access. Keys arrive as object and are cast to TKey, so a key of another type fails with
 * InvalidCastException instead of being converted. Reset() clears every entry. Reset(object) in
 * the string-keyed class removes only the entries named after the object's public properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Collections.Generic;

namespace Cyravex.State
{
  /// <summary>
  /// extends an IState by an untyped key/value store
  /// </summary>
  public partial interface IKeyValuesState<TKey> : IKeyValuesState
  {
  }

  /// <summary>
  /// extends an IState by an untyped key/value store
  /// </summary>
  public partial interface IKeyValuesState : IState, IResetable<object>
  {
  }

  public class KeyValuesState : KeyValuesState<string>
  {
    public KeyValuesState()
    {
      this.Type = "KeyValuesState";
    }

    public override void Reset(object obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      if (this.KeyValues.Count == 0)
        return;

      var properties = obj.GetType().GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
      foreach (var property in properties)
      {
        // Example: with entries "Name" and "City" and an object that exposes Name and Age, only
        // "Name" is removed and "City" stays.
        var kvp = this.KeyValues.FirstOrDefault(kvp1 => kvp1.Key == property.Name);
        if (!kvp.Equals(default(KeyValuePair<string, object>)))
          this.KeyValues.Remove(kvp.Key); 
      }
    }
 }

  public class KeyValuesState<TKey> : State, IKeyValuesState<TKey>
  {
     private IDictionary<TKey, object> _keyValues;

     public KeyValuesState()
     {
        this.Type = "KeyValuesState";
     }

     public void AddKeyValue(object keyValuePair)
     {
       // A non-generic argument cannot be a KeyValuePair, so it is ignored silently and nothing is
       // added.
       if (!keyValuePair.GetType().IsGenericType)
           return;

       var kvp = KeyValuePairHelper.Normalize(keyValuePair);
       // Dictionary.Add throws on a duplicate key, whereas the two-argument overload goes through
       // SetKeyValue.
       this.KeyValues.Add((TKey)kvp.Key, kvp.Value);
     }

     public void AddKeyValue(object key, object value)
     {
       this.KeyValues.SetKeyValue((TKey)key, value);
     }

     public void ClearKeyValues()
     {
         this.KeyValues.Clear();       
     }

     public virtual object GetValue(object key)
     {
       // Only an exact type match is looked up. A key whose runtime type merely derives from TKey
       // returns null, as does any other type.
       if (key.GetType() == typeof(TKey))
       {
         return this.KeyValues.GetKeyValue((TKey)key);
       }

       return null;
     }

     public bool HasKey(object key)
     {
         return this.KeyValues.ContainsKey((TKey)key);
     }

     public IEnumerator GetKeyValuesEnumerator()
     {
         return this.KeyValues.GetEnumerator();
     }

     public IDictionary<TKey, object> KeyValues
     {
        get
        {
          return this._keyValues ?? (this._keyValues = new Dictionary<TKey, object>());
        }
     }

     /// <summary>
     /// The base version only rejects null, and the string-keyed subclass supplies the actual
     /// removal.
     /// </summary>
     public virtual void Reset(object obj)
     {
         if (obj == null)
         {
             throw new ArgumentNullException("obj");
         }

     }

     public void Reset()
     {
         this.KeyValues.Clear();
     }


  }
}
