namespace Cyravex.Collections.Generic
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Compares items with the given function. Every item has the same hash code, so hashing
    /// callers such as Except or Distinct leave the decision to the function.
    /// </summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        readonly Func<T, T, bool> _equals;

        public LambdaComparer(Func<T, T, bool> equals)
        {
            if (equals == null) throw new ArgumentNullException("equals");
            _equals = equals;
        }

        public bool Equals(T x, T y)
        {
            return _equals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
