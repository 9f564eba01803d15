/*
 * Compares doubles within Double.Epsilon, building the inclusive comparisons from Equal plus a
 * strict operator.
 */
using System;

namespace Cyravex {
	public static class DoubleExtension {

		public static Boolean IsZero(this Double value) {
			return System.Math.Abs(value) < Double.Epsilon;
		}

		public static Boolean Equal(this Double left, Double right) {
			return System.Math.Abs(left - right) < Double.Epsilon;
		}

		public static Boolean GreaterThanOrEqual(this Double left, Double right) {
			// NaN fails both tests, so the result is false.
			return left.Equal(right) || left > right;
		}

		public static Boolean LessThanOrEqual(this Double left, Double right) {
			return left.Equal(right) || left < right;
		}
	}
}
