/*
 * Shortens a backslash-separated path to a maximum length by keeping the first and last segments
 * and putting "..." between them. GetShortPath returns paths that already fit unchanged. Longer
 * paths go to the UNC or the local branch, depending on a leading double backslash. Each branch
 * builds the base form "first\...\last" and passes it to GetFullCombinedShortPath, which adds
 * segments back from the end while the result still fits. A "|" marker in the working string
 * records where the next segment goes and is stripped before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyravex.SelectionTool.Program.Modules.Options.Core
{
    internal static class OptionsHelper
    {
        private static readonly char[] PathSeparator = {'\\'};
        private static readonly char InsertSeparatorChar = InsertSeparator.First();
        /// <summary>
        /// Static fields initialize in textual order; PathSeparator is declared above, so this
        /// reads an initialized array.
        /// </summary>
        private static readonly char PathSeparatorChar = PathSeparator.First();
        private const string PathShortTag = "...";
        private const string InsertSeparator = "|";
        private const string UncPathStartValue = "\\\\";

        private static string GetCombinedLocalShortPath(string path, int maxLength)
        {
            var parts = path.Split(PathSeparator);

            // A path without a backslash splits into one part and throws OptionsException.
            if (parts.Length < 2)
            {
                throw new OptionsException(string.Format("Path has unknown format: {0}", path));
            }

            var defaultShortPath = GetDefaultFormattedShortPath(parts);

            if (string.IsNullOrEmpty(defaultShortPath))
            {
                throw new OptionsException("Can not get default short path.");
            }

            return GetFullCombinedShortPath(parts, defaultShortPath, maxLength);
        }

        private static string GetCombinedShortPathInternal(string path, int maxLength)
        {
            if (path.StartsWith(UncPathStartValue))
            {
                return GetCombinedUncShortPath(path, maxLength);
            }

            return GetCombinedLocalShortPath(path, maxLength);
        }

        private static string GetCombinedUncShortPath(string path, int maxLength)
        {
            // Replace removes every double backslash in the path, not only the leading one.
            path = path.Replace(UncPathStartValue, string.Empty);
            var parts = path.Split(PathSeparator);

            if (parts.Length < 2)
            {
                throw new OptionsException(string.Format("Path has unknown format: {0}", path));
            }

            var defaultShortPath = GetDefaultFormattedUncShortPath(parts);

            if (string.IsNullOrEmpty(defaultShortPath))
            {
                throw new OptionsException("Can not get default short path for UNC.");
            }

            return GetFullCombinedShortPath(parts, defaultShortPath, maxLength);
        }

        private static string GetDefaultFormattedShortPath(IEnumerable<string> pathParts)
        {
            var pp = pathParts as string[] ?? pathParts.ToArray();

            if (!pp.Any())
            {
                return null;
            }

            var sb = new StringBuilder();
            sb.Append(pp.First());
            // PathSeparator is a char array, so this appends a single backslash.
            sb.Append(PathSeparator);
            sb.Append(PathShortTag);
            sb.Append(PathSeparator);
            sb.Append(pp.Last());

            return sb.ToString();
        }

        private static string GetDefaultFormattedUncShortPath(IEnumerable<string> pathParts)
        {
            var pp = pathParts as string[] ?? pathParts.ToArray();

            if (!pp.Any())
            {
                return null;
            }

            var shortPath = GetDefaultFormattedShortPath(pp);

            if (string.IsNullOrEmpty(shortPath))
            {
                return null;
            }

            // Restores the removed prefix, giving "\\first\...\last".
            shortPath = shortPath.Insert(0, UncPathStartValue);

            return shortPath;
        }

        private static string GetFullCombinedShortPath(IEnumerable<string> pathParts, string defaultShortPath, int maxLength)
        {
            var pp = pathParts as string[] ?? pathParts.ToArray();
            var sb = new StringBuilder(defaultShortPath);
            var shortPathCandidate = sb.ToString();

            // Example: "C:\data\projects\alpha\beta\file.txt" with maxLength 25. The base
            // "C:\...\file.txt" (15) fits. At i=5, "beta" gives "C:\...|\beta\file.txt" (21),
            // which is kept. At i=4, "C:\...|\alpha\beta\file.txt" (27) is rejected, the loop
            // ends, and "C:\...\beta\file.txt" is returned.
            for (var i = pp.Length - 1; shortPathCandidate.Length <= maxLength; i--)
            {
                // Stops before reaching index 1, so the second segment always stays hidden behind
                // "...". With two parts the base form comes back at once, even when it is longer
                // than maxLength.
                if (i <= 2)
                {
                    return sb.ToString().Replace(InsertSeparator, string.Empty);
                }

                var currentShortPath = sb.ToString();
                var replaceIndex = currentShortPath.LastIndexOf(InsertSeparatorChar);

                var part = pp[i - 1];

                if (replaceIndex == -1)
                {
                    shortPathCandidate = currentShortPath.Insert(currentShortPath.LastIndexOf(PathSeparatorChar), string.Format("{0}{1}{2}", InsertSeparatorChar, PathSeparatorChar, part));
                }
                else
                {
                    // The marker is removed and the new segment is inserted at its old index, just
                    // after "...", so each earlier segment lands before those already added.
                    currentShortPath = currentShortPath.Replace(InsertSeparator, string.Empty);
                    shortPathCandidate = currentShortPath.Insert(replaceIndex, string.Format("{0}{1}{2}", InsertSeparatorChar, PathSeparatorChar, part));
                }

                // A candidate that is too long is not kept, and the loop condition then ends the
                // loop, so no segment is skipped in favour of a shorter one further left.
                if (shortPathCandidate.Length <= maxLength)
                {
                    sb.Clear();
                    sb.Append(shortPathCandidate);
                }
            }

            return sb.ToString().Replace(InsertSeparator, string.Empty);
        }

        public static string GetShortPath(string path, int maxLength)
        {
            // An empty string also raises ArgumentNullException.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            if (path.Length <= maxLength)
            {
                return path;
            }

            return GetCombinedShortPathInternal(path, maxLength);
        }
    }
}
