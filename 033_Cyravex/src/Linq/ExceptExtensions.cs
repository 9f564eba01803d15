using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Linq
{
    /// <summary>
    /// Set difference of two sequences of different types, compared by a key taken from each.
    /// </summary>
    public static class ExceptExtensions
    {
        /// <summary>
        /// The items of <paramref name="first"/> whose key matches no key of <paramref name="second"/>, in their order and
        /// projected by <paramref name="resultSelector"/>; keys are compared with their default equality.
        /// </summary>
        public static IEnumerable<TResult> Except<TFirst, TSecond, TKey, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second,
            Func<TFirst, TKey> firstKeySelector, Func<TSecond, TKey> secondKeySelector, Func<TFirst, TResult> resultSelector)
        {
            var secondKeys = new HashSet<TKey>(second.Select(secondKeySelector));
            return first.Where(item => !secondKeys.Contains(firstKeySelector(item))).Select(resultSelector);
        }
    }
}
