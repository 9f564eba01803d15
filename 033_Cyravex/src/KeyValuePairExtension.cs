using System.Collections.Generic;

namespace Cyravex
{
  public static class KeyValuePairExtension
  {
    /// <summary>
    /// Both keys and both values are compared with object.Equals, so nulls compare equal.
    /// </summary>
    public static bool EqualsAcceptsNull<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, KeyValuePair<TKey, TValue> other)
    {
      return Equals(pair.Key, other.Key) && Equals(pair.Value, other.Value);
    }
  }
}
