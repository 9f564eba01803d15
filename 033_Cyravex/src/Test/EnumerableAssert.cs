/*
 * Static checks on sequences that throw CollectionAssertException when they fail. Every method
 * first materialises its inputs with ToList or ToDictionary, so each sequence is enumerated only
 * once. The methods then compare in one of three ways: by value equality without regard to order,
 * by reference position by position, or by containment. No method returns a result; passing simply
 * means nothing was thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cyravex.Collections.Generic;

namespace Cyravex.Test
{
	public class EnumerableAssert
	{
		/// <summary>
		/// Counts must match, and no expected item may be missing from actual under Equals. Order
		/// is ignored, so [1,2] and [2,1] pass.
		/// </summary>
		public static void AreEqual<T>(IEnumerable<T> expected, IEnumerable<T> actual)
		{
			var expectedList = expected.ToList();
			var actualList = actual.ToList();
            
			if (expectedList.Count != actualList.Count) {
				throw new CollectionAssertException("actual is different from expected");
			}

			// Except returns the expected items that have no equal item in actual; any such item
			// means the check fails.
			if (expectedList.Except(actualList, new LambdaComparer<T>((e, a) => e.Equals(a))).Any()) {
                throw new CollectionAssertException("actual is different from expected");	
            }
		}

		public static void AreEqual<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> expected, IEnumerable<KeyValuePair<TKey, TValue>> actual)
		{
			var expectedList = expected.ToList();
            var actualList = actual.ToList();

            if (expectedList.Count != actualList.Count) {
				throw new CollectionAssertException("actual is different from expected");
            }

		    // Each expected pair must equal some pair in actual. KeyValuePair equality compares
		    // both the key and the value, and the order of pairs is ignored.
		    var isEqual = expectedList.All(e => actualList.Any(a => a.Equals(e)));

            if (! isEqual) {
		        throw new CollectionAssertException("actual is different from expected");		        
		    }
		}
        
		/// <summary>
		/// Walks both lists in step and fails if the lengths differ or if any position holds the
		/// same reference in both. For example, copies of objects pass, and a list compared with
		/// itself fails.
		/// </summary>
		public static void AreNotSame<T>(IEnumerable<T> expected, IEnumerable<T> actual)
		{
			expected = expected.ToList();
			actual = actual.ToList();

            var expectedEnumerator = expected.GetEnumerator();
            var actualEnumerator = actual.GetEnumerator();

            while (expectedEnumerator.MoveNext()) {
                if (! actualEnumerator.MoveNext()) {
                    throw new CollectionAssertException("actual is different from expected");   
                }

                if (ReferenceEquals(expectedEnumerator.Current, actualEnumerator.Current)) {
                    throw new CollectionAssertException("actual is different from expected");
                }
            }

            if (actualEnumerator.MoveNext()) {
                throw new CollectionAssertException("actual is different from expected");
            }
		}

		/// <summary>
		/// Walks both lists in step and passes only if the lengths are equal and every position
		/// holds the identical reference.
		/// </summary>
		public static void AreSame<T>(IEnumerable<T> expected, IEnumerable<T> actual)
		{
			expected = expected.ToList();
			actual = actual.ToList();

		    var expectedEnumerator = expected.GetEnumerator();
		    var actualEnumerator = actual.GetEnumerator();

		    while (expectedEnumerator.MoveNext()) {
		        if (! actualEnumerator.MoveNext()) {
		            throw new CollectionAssertException("actual is different from expected");	        
		        }

                if (! ReferenceEquals(expectedEnumerator.Current, actualEnumerator.Current)) {
		            throw new CollectionAssertException("actual is different from expected");	               
		        }
		    }

		    // Runs after expected is used up, so any item still left in actual means actual is
		    // longer.
		    if (actualEnumerator.MoveNext()) {
		        throw new CollectionAssertException("actual is different from expected");
		    }
		}
        
		/// <summary>
		/// A subset check: every expected item must appear in actual under default equality. Extra
		/// items in actual are allowed.
		/// </summary>
		public static void Contains<T>(IEnumerable<T> expected, IEnumerable<T> actual)
		{
		    actual = actual.ToList();  
            
		    if (expected.Any(item => ! actual.Contains(item))) {
                throw new CollectionAssertException("actual does not contain all elements of expected");
		    }
		 }
        
		public static void Contains<T>(IEnumerable<T> elements, T element)
		{
		    // Passes as soon as an item equal to element is found; an empty sequence always fails.
		    if (elements.Any(e => e.Equals(element))) {
                return;            
            }

            throw new CollectionAssertException("elements does not contain element");
		}

		public static void Contains<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> expected, IEnumerable<KeyValuePair<TKey, TValue>> actual)
		{
		    // Duplicate keys in actual make ToDictionary throw. Dictionary Contains then requires
		    // a matching key with an equal value.
		    actual = actual.ToDictionary(p => p.Key, p => p.Value);

		    if (expected.Any(pair => !actual.Contains(pair))) {
                throw new CollectionAssertException("actual does not contain all elements of expected");
            }
		}
	}

    /// <summary>
    /// The failure type for these checks. It is serializable, with the standard set of
    /// constructors.
    /// </summary>
    [Serializable]
    public class CollectionAssertException : Exception {
		public CollectionAssertException() { }
		public CollectionAssertException(string message) : base(message) { }
		public CollectionAssertException(string message, Exception inner) : base(message, inner) { }
		protected CollectionAssertException(
			SerializationInfo info, 
			StreamingContext context) : base(info, context) { }
    }
}
