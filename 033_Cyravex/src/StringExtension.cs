using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.ComponentModel;


namespace Cyravex
{
	/// <summary>
	/// Extension method helper for string handling.
	/// </summary>
	public static class StringExtension
    {
		#region EndsWith

		/// <summary>
		/// check if the end of this string is equal to the given character
		/// </summary>
        public static bool EndsWith(this string str, char c)
        {
            // The length check comes first so that an empty string returns false instead of Last()
            // throwing.
            return 0 < str.Length && str.Last() == c;
        }

		#endregion EndsWith


		#region ExtractDigits

		/// <summary>
		/// Char.IsDigit accepts any Unicode decimal digit, not only 0-9.
		/// </summary>
		public static string ExtractDigits(this string str)
        {
            var digits = new StringBuilder();

			foreach ( var c in str )
            {
				if ( Char.IsDigit( c ) )
                {
					digits.Append( c );
                }
            }
			return digits.ToString();
        }

		#endregion ExtractDigits

		#region ExtractHexDigits

		/// <summary>
		/// get the hex digits from this string
		/// </summary>
		public static string ExtractHexDigits(this string str)
        {
            var digits = new StringBuilder();

			// An empty string also passes this test and gives an empty result.
			if (str.IsHexNumber())
            {
				foreach ( var c in str )
                {
					if (Uri.IsHexDigit(c))
                    {
						digits.Append(c);
                    }
                }
				return digits.ToString();
            }

			// Non-hex text is split at every non-hex character, and single-character groups get a
			// leading zero. For example, "a:1b:3" gives "0a1b03".
			var syms = str.ExtractNonHexDigits().Distinct();
			foreach ( var s in str.Split(syms.ToArray()) )
            {
				if (String.IsNullOrEmpty(s))
					continue;

				if ( 1 == s.Length )
					digits.Append("0");
				digits.Append(s);
            }
			return digits.ToString();
        }

		/// <summary>
		/// get the non-digits from this string
		/// </summary>
		public static IEnumerable<char> ExtractNonDigits(this string str)
        {
            return str.Where(c => !Char.IsDigit(c));
        }

		/// <summary>
		/// get the non-hex digits from this string
		/// </summary>
		public static IEnumerable<char> ExtractNonHexDigits(this string str)
        {
            return str.Where(c => !Uri.IsHexDigit(c));
        }

		#endregion ExtractHexDigits

		#region CountLines

		/// <summary>
		/// count the number of lines in this string, the number of line feed characters (NewLine, '\n') plus one
		/// </summary>
		/// <param name="str">the string to count</param>
		/// <returns>the number of lines in this string</returns>
		/// <remarks>
		/// A string has at least one line, even if it's empty. Every line ends with a NewLine (unless it's the last
		/// line in the string), therefore the number of lines is the number of NewLines plus one for the last line.
		/// </remarks>
		public static long CountLines( this string str )
        {
            // Only '\n' is counted, so "\r\n" counts once and a lone '\r' not at all. "a\nb\n"
            // gives 3.
            long count = 1;
			int start = 0;

			while ( -1 != ( start = str.IndexOf( '\n', start ) ) )
			{
				count++;
				// Step past the found newline so that the next search moves forward.
				start++;
			}
            return count;
        }

		#endregion CountLines


		#region GetBytes

		/// <summary>
		/// get the raw bytes of a string, not converted through any codepage
		/// </summary>
        public static byte[] GetBytes(this string str)
        {
			// Each UTF-16 char becomes two bytes in memory order, so "AB" gives 4 bytes.
			var bytes = new byte[str.Length * sizeof(char)];
			Buffer.BlockCopy( str.ToCharArray(), 0, bytes, 0, bytes.Length );
			return bytes;
        }

		#endregion GetBytes

		#region Indent
		
		/// <summary>
		/// indent all lines of a string with the given string
		/// </summary>
		/// <param name="str">the string to indent</param>
		/// <param name="indent">the string to place before each line</param>
		/// <returns>the string with all lines indented</returns>
		public static string Indent( this string str, string indent )
		{
			var sb = new StringBuilder();
			// The indent goes before the first line and after every '\n', so ">" on "a\nb" gives
			// ">a\n>b". A trailing newline leaves a trailing indent.
			sb.Append( indent );
			foreach ( char c in str )
			{
				sb.Append( c );
				if ( '\n' == c )
				{
					sb.Append( indent );
				}
			}
			return sb.ToString();	
		}

		#endregion Indent

		#region InternOrNull

		/// <summary>
		/// intern a string or return null if the string passed in was null
		/// </summary>
		public static string InternOrNull(this string str)
		{
			if (null == str)
				return null;
			// An interned string stays in the intern pool for the life of the process.
			return String.Intern(str);
		}

		#endregion InternOrNull

		#region IsHexNumber

		/// <summary>
		/// return true if this string only consists of hex digit characters
		/// </summary>
		public static bool IsHexNumber(this string str)
        {
            // This is true for an empty string, since All holds for no elements.
            return str.All(Uri.IsHexDigit);
        }

		#endregion IsHexNumber

		#region RemoveChars

		public static string RemoveChars(this string str, char[] charsToRemove)
        {
            var cleaned = new StringBuilder();
			foreach ( var c in str )
            {
				if (!charsToRemove.Contains(c))
                {
					cleaned.Append(c);
                }
            }
			return cleaned.ToString();
        }

		#endregion RemoveChars

		#region RemoveWhiteSpace

		public static string RemoveWhiteSpace(this string str)
        {
            var cleaned = new StringBuilder();
			foreach ( var c in str )
            {
				if (!Char.IsWhiteSpace(c))
                {
					cleaned.Append(c);
                }
            }
			return cleaned.ToString();
        }

		#endregion RemoveWhiteSpace

		#region ToStringConverter

		public static StringConverter ToStringConverter(this string str)
		{
			return new StringConverter(str);
		}

		#endregion
	}
}
