using System;

namespace Cyravex
{
  public abstract class NormalizedAction : NormalizedDelegate
  {
    public void Execute(object obj)
    {
      try
      {
        // The argument is wrapped in a one-element array, so the target method has to take exactly
        // one parameter.
        Method.Invoke(Target, new object[] { obj });
      }
      catch (Exception ex)
      {
        // Any failure, including one thrown inside the invoked method, comes out wrapped together
        // with the method.
        throw new MethodInvokeException(Method, ex);
      }
    }

    public virtual bool IsOfInstance<T>(Action<T> action)
    {
      if (action == null)
        return false;

      if (Method != action.Method)
        return false;

      // Is action of an instance method
      if (Target != null)
      {
        if (Target != action.Target)
          return false;
      }
      // Is action of a static method
      else
      {
        // With a null Target the given action is only compared by type when it has a target of its
        // own; a static action with the same method matches.
        if (action.Target != null && Method.DeclaringType != action.Target.GetType())
          return false;
      }

      return true;
    }
  }
}
