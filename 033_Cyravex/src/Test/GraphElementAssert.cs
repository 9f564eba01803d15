/*
 * Compares two graph elements by their public instance properties, found through GetProperties.
 * The properties are compared by name and then by value, and nested graph elements are compared
 * recursively. The public AreEqual turns a false result into a GraphElementAssertException.
 */
using System;
using System.Linq;
using System.Reflection;
using Cyravex.Graph;

namespace Cyravex.Test
{
    public static class GraphElementAssert
    {
        /// <summary>
        /// Returns false at the first mismatch: a different number of properties, a missing name,
        /// or a value that differs. It returns true only if every expected property matches.
        /// </summary>
        private static bool AreEqualGraphElements(IGraphElement expected, IGraphElement actual)
        {
            var expectedProperties = expected.GetProperties(true, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).ToList();
            var actualProperties = actual.GetProperties(true, BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).ToList();

            if (expectedProperties.Count != actualProperties.Count) {
                return false;
            }

            foreach (var expectedProperty in expectedProperties) {
                var actualPair = actualProperties.FirstOrDefault(ap => ap.Key.Equals(expectedProperty.Key));

                // FirstOrDefault gives a default pair with a null key when nothing matches, so an
                // empty key here means the property is missing.
                if (string.IsNullOrEmpty(actualPair.Key)) {
                    return false;
                }

                if (null != expectedProperty.Value && null != actualPair.Value) {
                    // Scalar values pass if any actual pair matches the whole expected pair under
                    // EqualsAcceptsNull.
                    if (expectedProperty.Value.IsScalarType()) {
                        if (actualProperties.Any(ap => ap.EqualsAcceptsNull(expectedProperty))) {
                            continue;
                        }

                        return false;
                    }

                    var expectedGe = expectedProperty.Value as IGraphElement;
                    var actualGe = actualPair.Value as IGraphElement;

                    // When both values are graph elements, the comparison recurses instead of
                    // using Equals.
                    if (null != expectedGe && null != actualGe) {
                        if (AreEqualGraphElements(expectedGe, actualGe)) {
                            continue;
                        }

                        return false;
                    }

                    if (!expectedProperty.Value.Equals(actualPair.Value)) {
                        return false;
                    }

                    continue;
                }

                // Reached only when at least one value is null. Both null counts as a match, and
                // exactly one null is a mismatch.
                if ((null == expectedProperty.Value) != (null == actualPair.Value)) {
                    return false;
                }
            }

            return true;
        }
        public static void AreEqual(IGraphElement expected, IGraphElement actual)
        {
            if (! AreEqualGraphElements(expected, actual)) {
                throw new GraphElementAssertException("actual is different from expected");
            }
        }
    }
}
