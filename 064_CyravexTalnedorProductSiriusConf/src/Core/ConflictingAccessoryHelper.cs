/*
 * Returns the regex for accessories that conflict with an article number. Each of the two patterns
 * maps to the other, and any other number gets a pattern that matches only the empty string.
 */
using System.Text.RegularExpressions;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	internal static class ConflictingAccessoryHelper
	{
		public static Regex GetConflictingAccessoriesRegex(string mlfb)
		{
			var referenceSwitchRegex = new Regex("3RA2[78]");
			var contactorRegex = new Regex("3RH29[12][16]");

			// The patterns are unanchored and match anywhere in the number; a number matching both
			// takes this first branch.
			if (referenceSwitchRegex.IsMatch(mlfb))
			{
				return contactorRegex;
			}
			if (contactorRegex.IsMatch(mlfb))
			{
				return referenceSwitchRegex;
			}

			return NoConflict;
		}

		private static readonly Regex NoConflict = new Regex("^$");
	}
}
