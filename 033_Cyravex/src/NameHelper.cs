/*
 * Builds names that do not collide with a given list. CreateName keeps the base name if it is
 * free, else tries "base - identifier", else appends the smallest free counter in parentheses,
 * starting at 2. To find that counter it filters the existing names down to exact copy-counter
 * forms, parses their counters, sorts them and looks for the first gap, falling back to the
 * highest counter plus one. CreateUniqueName works on its own and formats the base name with an
 * index from 1 upward until the result is absent from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Cyravex
{
	/// <summary>
	/// Helper functions for creating name copies of strings.
	/// </summary>
	public static class NameHelper
	{
		public static string CreateName(string baseName, string copyIdentifier, IEnumerable<string> existingNames)
		{
			if (String.IsNullOrEmpty(baseName))
				throw new ArgumentNullException("baseName");
			if (null == existingNames)
				throw new ArgumentNullException("existingNames");

			var names = existingNames.ToList();
			if (names.All(n => n != baseName))
			{
				return baseName;
			}

			var baseNameCopy = String.Format("{0} - {1}", baseName, copyIdentifier);
			if (names.All(n => n != baseNameCopy))
			{
				return baseNameCopy;
			}

			// Escaping makes regex characters in the name match literally, so only names of
			// exactly the form "base - identifier (digits)" are kept.
			var re = new Regex(String.Format(@"^{0} \([0-9]+\)$", Regex.Escape(baseNameCopy)));
			names = names.Where(n => re.IsMatch(n)).ToList();
			if (!names.Any())
			{
				return String.Format("{0} ({1})", baseNameCopy, MinCopyCounter);
			}

			var copyCounters = GetCopyCounters(names).ToList();
			copyCounters.Sort();
			// FindGap needs the list sorted: counters 2 and 4 give 3, so "Doc - Copy (3)", while
			// counters 3 and 4 give 2 because the first one is already above MinCopyCounter.
			var copyCounter = FindGap(copyCounters);
			if (-1 != copyCounter)
			{
				return String.Format("{0} ({1})", baseNameCopy, copyCounter);
			}

			// With no gap, counters 2 and 3 give 4.
			copyCounter = copyCounters.Last() + 1;
			return String.Format("{0} ({1})", baseNameCopy, copyCounter);
		}

		/// <summary>
		/// With firstItemWithIndex false, an empty list or a free base name is returned unchanged;
		/// otherwise, with "Item" and "Item_1" taken and the default format, the loop yields
		/// "Item_2".
		/// </summary>
		public static string CreateUniqueName(string baseName, string format, IEnumerable<string> existingNames, bool firstItemWithIndex)
		{
			// Is the baseName valid?
			if (!firstItemWithIndex && !existingNames.Any())
				return baseName;
			if (String.IsNullOrWhiteSpace(baseName))
				return String.Empty;

			// Is the format valid?
			if (!IsFormatValid(format))
				format = BaseFormat;

			// Base name not in use yet?
			if (!firstItemWithIndex && !existingNames.Any(baseName.Equals))
				return baseName;

			// Find a unique name
			var i = 1;
			var name = String.Format(format, baseName, i);
			while (existingNames.Any(name.Equals))
			{
				i++;
				name = String.Format(format, baseName, i);
			}

			// Return unique name
			return name;
		}

		static string EscapeParentheses(string text)
		{
			var output = new StringBuilder();
			foreach (char c in text)
			{
				if ('(' == c || ')' == c)
				{
					output.Append('\\');
				}
				output.Append(c);
			}
			return output.ToString();
		}

		static int FindGap(IEnumerable<int> numbers)
		{
			if (null == numbers)
				throw new ArgumentNullException("numbers");

			int prev = MinCopyCounter;
			int i = 0;

			foreach (int curr in numbers)
			{
				if (0 == i && MinCopyCounter < curr)
					return MinCopyCounter;
				if (curr > prev + 1)
					return prev + 1;
				prev = curr;
				i++;
			}
			return -1;
		}

		static int GetCopyCounter(string name)
		{
			var number = GetNumberPart(name);
			if (String.IsNullOrEmpty(number))
				return -1;
			return NumberPartToInt32(number);
		}

		static IEnumerable<int> GetCopyCounters(IEnumerable<string> names)
		{
			foreach (var name in names)
			{
				int number = GetCopyCounter(name);
				if (-1 != number)
				{
					yield return number;
				}
			}
		}

		static string GetNumberPart(string name)
		{
			var numberPart = new Regex(@"\([0-9]+\)$");
			var match = numberPart.Match(name);
			if (!match.Success)
				return String.Empty;
			return match.Value;
		}

		static bool IsFormatValid(string format)
		{
			if (String.IsNullOrWhiteSpace(format))
				return false;
			return (format.Contains("{0}") && format.Contains("{1}"));
		}

		static int NumberPartToInt32(string numberPart)
		{
			// Strips the surrounding parentheses, so "(12)" becomes 12; a counter beyond Int32
			// range makes Convert.ToInt32 throw OverflowException.
			return Convert.ToInt32(numberPart.Substring(1, numberPart.Length - 2));
		}

		const int MinCopyCounter = 2;
		const string BaseFormat = "{0}_{1}";
	}
}
