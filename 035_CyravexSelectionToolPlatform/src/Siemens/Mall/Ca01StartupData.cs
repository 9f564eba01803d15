using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    /// <summary>
    /// Contains start parameters that were used for starting S&amp;T by Ca01
    /// </summary>
    public class Ca01StartupData
    {
        #region ConstValues

        private const String CartPathKey = "-Ca01CartPath";
        private const String LanguageKey = "-Language";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor - Creates StartData
        /// </summary>
        public Ca01StartupData(String[] startParameters)
        {
            CartPath = GetValue(startParameters, CartPathKey);
            Language = GetValue(startParameters, LanguageKey);
        }

        #endregion

        #region Properties

        /// <summary>Returns the path to current cart</summary>
        public String CartPath { get; private set; }

        /// <summary>Returns the language id</summary>
        public String Language { get; private set; }

        #endregion

        #region Privats

        private static String GetValue(IEnumerable<String> startParameters, String key)
        {
            // The first argument that starts with the key wins. The match is by prefix only, so a
            // longer key that begins the same way also matches.
            var keyValue = startParameters.FirstOrDefault(p => p.StartsWith(key));
            // One separator character after the key is skipped. For example, "-Language=de" yields
            // "de". If the key is absent, the result is null.
            return keyValue == null ? null : keyValue.Substring(key.Length + 1);
        }

        #endregion
    }
}
