/*
 * Adds a list of input keys to the key/value state, and the list is created on first access. The
 * string-keyed class adds a Reset that removes each stored entry whose key equals a public
 * instance property name of the given object. Entries with other names stay in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Collections.Generic;

namespace Cyravex.State
{
  public partial interface IInputKeyValuesState<TKey> : IInputKeyValuesState
  {
  }

  public partial interface IInputKeyValuesState : IKeyValuesState
  {
  }

  public class InputKeyValuesState : InputKeyValuesState<string>
  {
    public override void Reset(object obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      // An empty store has nothing to remove, so the reflection over the object's properties is
      // skipped.
      if (this.KeyValues.Count == 0)
        return;

      var properties = obj.GetType().GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
      foreach (var property in properties)
      {
        var kvp = this.KeyValues.FirstOrDefault(kvp1 => kvp1.Key == property.Name);
        // FirstOrDefault returns the default pair, which has a null key, when nothing matches. A
        // dictionary cannot hold a null key, so equality with default means not found.
        if (!kvp.Equals(default(KeyValuePair<string, object>)))
          this.KeyValues.Remove(kvp.Key); 
      }
    }
 }

  public class InputKeyValuesState<TKey> : KeyValuesState<TKey>, IInputKeyValuesState<TKey>
  {
     private IList<TKey> _inputKeys;

     public InputKeyValuesState()
     {
        // This runs after the KeyValuesState constructor has set "KeyValuesState", so the final
        // Type is "InputKeyValuesState".
        this.Type = "InputKeyValuesState";
     }

     public IList<TKey> InputKeys
     {
        get
        {
          return this._inputKeys ?? (this._inputKeys = new List<TKey>());
        }
     }

     public IEnumerator GetInputKeysEnumerator()
     {
       return this.InputKeys.GetEnumerator();
     }
  }
}
