/*
 * Percent-encodes a fixed set of eight characters in a filename or attachment name so it can be
 * embedded safely. Normalize chains string replacements using the escape constants, for example "a
 * b?%" becomes "a%20b%3F%25"; any other character passes through unchanged.
 */
using System;
using System.Text;

namespace Cyravex.Net
{
    /// <summary>
    /// Helpfunctions and definitions to normalize Attachment-Filenames
    /// </summary>
    public class Email
    {
        public const string Ampersand = "%26";
        public const string Colon = "%3A";
        public const string HorizontalTab = "%09";
        public const string NewLine = "%0A";
        public const string Percent = "%25";
        public const string Question = "%3F";
        public const string Quote = "%22";
        public const string Space = "%20";

        /// <summary>
        /// Normalizes a filename/email-attachmentname
        /// https://de.wikipedia.org/wiki/Percent-Encoding
        /// </summary>
        public static string Normalize(string str)
        {
            // "%" must be replaced first, because every later escape adds a "%"; done last, a
            // space would end as "%2520" instead of "%20". A null str throws here.
            str = str.Replace("%", Percent);
            str = str.Replace("&", Ampersand);
            str = str.Replace(":", Colon);
            str = str.Replace("\t", HorizontalTab);
            str = str.Replace("\n", NewLine);
            str = str.Replace("?", Question);
            str = str.Replace("\"", Quote);
            str = str.Replace(" ", Space);

            return str;
        }
    }
}
