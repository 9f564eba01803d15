using System;
using System.Diagnostics;

namespace Cyravex
{
  /// <summary>
  ///   <para>Represents a generic delegate with references to the delegate, its type, it's method and it's target object.</para>
  /// </summary>
  [DebuggerDisplay("ArgumentType={ArgumentType}, Delegate={Delegate}, DelegateType={DelegateType}, Method={Method}, Target={Target}")]
  public class NormalizedAction<T> : NormalizedAction
  {
    /// <summary>
    ///   <para>Create a <see cref="NormalizedAction{T}"/> that encapsulates a <see cref="System.Action{T}"/>.</para>
    /// </summary>
    public NormalizedAction(Action<T> action)
    {
      // Throws before any field is set, so an instance never exists without a delegate.
      if (action == null)
        throw new ArgumentNullException();

      // ArgumentType is the declared T, which may differ from the runtime type of later arguments.
      ArgumentType = typeof(T);
      Delegate = action;
      DelegateType = action.GetType();
      Method = action.Method;
      // Target is null for a static method, and IsOfInstance uses that to pick its comparison.
      Target = action.Target;
    }
  }
}
