using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Cyravex.Text
{
    /// <summary>
    /// This class holds methods for extended string abilities.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Multi-character separator used by Merge and MultiValueStringToList. Split removes empty
        /// entries, so empty values do not survive a round trip.
        /// </summary>
        public const string ValueSeperator = "#-;-#";

        public static string CharAt(this string source, int index)
        {
            // An empty source also throws ArgumentNullException.
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source");
            }

            if (0 > index)
            {
                throw new OutOfRangeException("index is under 0");
            }

            if (index >= source.Length)
            {
                throw new OutOfRangeException("index is over source length");
            }

            return Convert.ToString(source.ToCharArray()[index]);
        }


        /// <summary>
        /// Counts the number of strings found in the searched string.
        /// </summary>
        /// <param name="source">Tha searched string</param>
        /// <param name="pattern">The pattern to be counted</param>
        /// <returns>The number of occurrence of the string scheme within the searched string</returns>
        public static int Count(this String source, string pattern)
        {
            var c = 0;
            // Counts non-overlapping matches: "aaaa" with "aa" gives 2.
            if (pattern == string.Empty) return 0;
            var i = source.IndexOf(pattern, 0, StringComparison.Ordinal);
            while (-1 != i)
            {
                i = source.IndexOf(pattern, i + pattern.Length, StringComparison.Ordinal);
                c++;
            }
            return c;
        }

        public static IList<string> MultiValueStringToList(this string source)
        {
            // A null source gives an empty list.
            var list = source?.Split(new[] { ValueSeperator }, StringSplitOptions.RemoveEmptyEntries).ToList();

            return list ?? new List<string>();
        }

        /// <summary>
        /// Repeats a string a number of times
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="multiplier">The number of repetitions</param>
        /// <returns>The resulting string</returns>
        public static string Repeat(this string source, int multiplier)
        {
            if (string.IsNullOrEmpty(source)) return source;
            var sb = new StringBuilder(source);

            // The builder already holds one copy, so the result has multiplier + 1 copies:
            // "ab".Repeat(2) is "ababab".
            for (var i = 0; i < multiplier; i++)
            {
                sb.Append(source);
            }

            return sb.ToString();
        }

        public static string Replace(this string source, int index, string newChar)
        {
            return Replace(source, index, index, newChar);
        }

        /// <summary>
        /// endIndex is inclusive: "hello".Replace(1, 3, "X") gives "hXo".
        /// </summary>
        public static string Replace(this string source, int startIndex, int endIndex, string replaceText)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentException("source is null or empty");
            }
            if (null == replaceText)
            {
                throw new ArgumentException("replaceText is null");
            }

            if (0 > startIndex)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            if (startIndex >= source.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            if (0 > endIndex)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }

            if (endIndex >= source.Length)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }



            var before = source.Substring(0, startIndex);
            var after = source.Substring(endIndex + 1);

            return before + replaceText + after;
        }

        /// <summary>
        /// Splits a string using the default seperator
        /// </summary>
        /// <param name="source">The source string</param>
        /// <param name="seperator">The seperator</param>
        /// <returns>An array of split substrings</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static string[] SplitOnSeperator(this string source, string seperator = ValueSeperator)
        {
            if (null == source)
            {
                throw new ArgumentException("Text is null.");
            }
            if (null == seperator)
            {
                throw new ArgumentException("Seperator is null.");
            }
            // A source without the separator throws instead of returning a one-element array.
            if (!source.Contains(seperator))
            {
                throw new ArgumentException("Seperator is not included in the text.");
            }
            return source.Split(new[] { seperator }, StringSplitOptions.None);
        }

        /// <summary>
        /// Creates a stream from the string using the encoding type
        /// </summary>
        /// <param name="source">The source string</param>
        /// <param name="encoding">The encoding (default unicode)</param>
        /// <returns>The stream</returns>
        public static Stream ToStream(this string source, Encoding encoding = null)
        {
            var stream = new MemoryStream();
            // Defaults to UTF-16 little-endian. The writer is not disposed, so the returned stream
            // stays open and rewound to 0.
            var writer = new StreamWriter(stream, encoding ?? Encoding.Unicode);
            writer.Write(source);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }


        public static string TrimEnd(this string source, string trimString)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source");
            }

            if (string.IsNullOrEmpty(trimString))
            {
                throw new ArgumentNullException("trimString");
            }


            // Removes one trailing occurrence only. EndsWith here uses the current culture.
            return !source.EndsWith(trimString) ? source : source.Substring(0, source.Length - trimString.Length);
        }


    }
}
