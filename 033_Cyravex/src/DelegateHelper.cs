/*
 * Decides whether two actions call the same method on the same instance.
 */
using System;

namespace Cyravex
{
    public class DelegateHelper
    {
        public static Boolean IsOfInstance<T>(Action<T> a, Action<T> b)
        {
            if (a == null || b == null)
            {
                return false;
            }
            if (a.Method != b.Method)
            {
                return false;
            }
            if (a.Target != null && b.Target != null)
            {
                return a.Target == b.Target;
            }
            else
            {
                // A null target stands for its method's declaring type, so two null targets match,
                // and one null target compares that type with the other target's type.
                var aType = a.Target == null ? a.Method.DeclaringType : a.Target.GetType();
                var bType = b.Target == null ? a.Method.DeclaringType : b.Target.GetType();
                return aType == bType;
            }
        }
    }
}
