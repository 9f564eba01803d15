using System;

namespace Cyravex
{
  public abstract class NormalizedPredicate : NormalizedDelegate
  {
    public bool Execute(object obj)
    {
      try
      {
        // The method's result is unboxed to bool, so a non-bool return type makes the cast fail,
        // and that failure is wrapped too. The delegate itself is invoked, because the Method of a
        // compiled expression takes its closure as an extra first parameter.
        return (bool)((System.Delegate)Delegate).DynamicInvoke(obj);
      }
      catch (Exception ex)
      {
        throw new MethodInvokeException(Method, ex);
      }
    }

    public virtual bool IsOfInstance<T>(Predicate<T> predicate)
    {
      if (predicate == null)
        return false;

      if (Method != predicate.Method)
        return false;

      // Is predicate of an instance method
      if (Target != null)
      {
        if (Target != predicate.Target)
          return false;
      }
      // Is predicate of a static method
      else
      {
        // With a null Target the given predicate's Target is only compared when it is set.
        if (predicate.Target != null && Method.DeclaringType != predicate.Target.GetType())
          return false;
      }

      return true;
    }
  }
}
