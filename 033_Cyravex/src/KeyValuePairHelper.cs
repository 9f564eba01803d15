/*
 * Turns any KeyValuePair, whatever its type arguments, into a KeyValuePair<object, object> by
 * reading its Key and Value properties through reflection, using the property names held in the
 * nested Properties constants.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Cyravex;

namespace Cyravex
{
  public static class KeyValuePairHelper
  {
    /// <summary>
    ///   <para>Normalize a <see cref="System.Collections.Generic.KeyValuePair{TKey, TValue}"/> to a <see cref="System.Collections.Generic.KeyValuePair{Object, Object}"/> </para>
    /// </summary>
    public static KeyValuePair<object,object> Normalize(object keyValuePair)
    {
      Type type = keyValuePair.GetType();
      // Only KeyValuePair<,> instances pass this check; any other object yields a default pair
      // with null Key and Value, and a null argument throws on GetType.
      if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)))
      {
        PropertyInfo keyProperty = type.GetProperty(Properties.Key);
        PropertyInfo valueProperty = type.GetProperty(Properties.Value);
        object key = keyProperty.GetValue(keyValuePair, null);
        object value = valueProperty.GetValue(keyValuePair, null);
        return new KeyValuePair<object,object>(key,value);
      }
      return new KeyValuePair<object,object>();
    }

    /// <summary>
    ///   <para>Normalize a <see cref="System.Collections.Generic.KeyValuePair{TKey, TValue}"/> to a <see cref="System.Collections.Generic.KeyValuePair{Object, Object}"/> </para>
    /// </summary>
    public static KeyValuePair<object, object> Normalize<TKey, TValue>(KeyValuePair<TKey, TValue> keyValuePair)
    {
      // The parameter type already guarantees a KeyValuePair, so no check is needed here.
      Type type = keyValuePair.GetType();
      PropertyInfo keyProperty = type.GetProperty(Properties.Key);
      PropertyInfo valueProperty = type.GetProperty(Properties.Value);
      object key = keyProperty.GetValue(keyValuePair, null);
      object value = valueProperty.GetValue(keyValuePair, null);
      return new KeyValuePair<object, object>(key, value);
    }

    /// <summary>
    /// Holds the names both overloads pass to GetProperty.
    /// </summary>
    public struct Properties
    {
      public const string Key = "Key";
      public const string Value = "Value";
    }
  }
}
