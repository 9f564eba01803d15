/*
 * Builds dotted file extensions and wildcard search patterns from one set of bare extension names.
 * The bare names in DefaultExt are compile-time constants; Extensions and SearchPatterns derive
 * their strings from them when each type is first initialized, so DefaultExt is the single place
 * to change an extension.
 */
namespace Cyravex.IO
{
    /// <summary>
    /// Provides file-related string constants.
    /// </summary>
    public struct FileConstants
    {
        /// <summary>
        /// File extension strings
        /// </summary>
        public struct Extensions
        {
            /// <summary>
            /// Each field puts a dot in front of the matching DefaultExt constant, so "aml" becomes
            /// ".aml". They are static readonly rather than const because string.Format runs at run
            /// time, so they cannot appear in attributes or switch case labels.
            /// </summary>
            public static readonly string Aml = string.Format(".{0}", DefaultExt.Aml);
            public static readonly string Doc = string.Format(".{0}", DefaultExt.Doc);
            public static readonly string Docx = string.Format(".{0}", DefaultExt.Docx);
            public static readonly string Exe = string.Format(".{0}", DefaultExt.Exe);
            public static readonly string Jpeg = string.Format(".{0}", DefaultExt.Jpeg);
            public static readonly string Jpg = string.Format(".{0}", DefaultExt.Jpg);
            public static readonly string Log = string.Format(".{0}", DefaultExt.Log);
            public static readonly string Png = string.Format(".{0}", DefaultExt.Png);
            public static readonly string Json = string.Format(".{0}", DefaultExt.Json);
            public static readonly string Tia = string.Format(".{0}", DefaultExt.Tia);
            public static readonly string TiaCloud = string.Format(".{0}", DefaultExt.TiaCloud);
            public static readonly string Xml = string.Format(".{0}", DefaultExt.Xml);
            public static readonly string Zip = string.Format(".{0}", DefaultExt.Zip);
            public static readonly string Csv = string.Format(".{0}", DefaultExt.Csv);
            public static readonly string Pdf = string.Format(".{0}", DefaultExt.Pdf);
            public static readonly string Xls = string.Format(".{0}", DefaultExt.Xls);
            public static readonly string Xlsx = string.Format(".{0}", DefaultExt.Xlsx);
        }

        public struct SearchPatterns
        {
            /// <summary>
            /// Kept private so only the composed patterns are exposed.
            /// </summary>
            const string AnyFile = "*";
            /// <summary>
            /// Concatenating two constants stays a compile-time constant, giving "*.*".
            /// </summary>
            public const string Any = AnyFile + ".*";
            /// <summary>
            /// Reading this field initializes Extensions first, so the value is "*" plus ".exe",
            /// giving "*.exe".
            /// </summary>
            public static readonly string AnyExe = AnyFile + Extensions.Exe;
        }

        /// <summary>
        /// Bare extensions without the dot. Extensions derives its dotted forms from these, so
        /// editing one here changes both forms.
        /// </summary>
        public struct DefaultExt
        {
            public const string Csv = "csv";   // http://tools.ietf.org/html/rfc4180#section-3
            public const string Pdf = "pdf";
            public const string Xlsx = "xlsx";
            public const string Xls = "xls";
            public const string Aml = "aml";   // CAEX
            public const string Doc = "doc";
            public const string Docx = "docx";
            public const string Exe = "exe";
            public const string Jpeg = "jpeg";
            public const string Jpg = "jpg";
            public const string Log = "log";
            public const string Png = "png";
            public const string Json = "json";
            public const string Tia = "tia";
            public const string TiaCloud = "tiacloud";
            public const string Xml = "xml";
            public const string Zip = "zip";
        }
    }
}
