/*
 * Wraps a Predicate<T> as a NormalizedPredicate by recording its argument type, delegate, method
 * and target, and converts back implicitly.
 */
using System;
using System.Diagnostics;

namespace Cyravex
{
  [DebuggerDisplay("ArgumentType={ArgumentType}, Delegate={Delegate}, DelegateType={DelegateType}, Method={Method}, Target={Target}")]
  public class NormalizedPredicate<T> : NormalizedPredicate
  {
    public NormalizedPredicate(Predicate<T> predicate)
    {
      if (predicate == null)
        throw new ArgumentNullException();

      ArgumentType = typeof(T);
      Delegate = predicate;
      DelegateType = predicate.GetType();
      Method = predicate.Method;
      Target = predicate.Target;
    }

    /// <summary>
    /// A null wrapper throws here on reading Delegate.
    /// </summary>
    public static implicit operator Predicate<T>(NormalizedPredicate<T> predicate)
    {
      return predicate.Delegate as Predicate<T>;
    }
  }
}
