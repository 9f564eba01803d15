using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Units;

namespace Cyravex.Business.ProductDefinition.Model.Article
{
    /// <summary>
    /// This class contains the Source (third value) for every key. There are default properties and parameters from PMD and CAT available.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Key={Key}, Text={Text}, Source={Source}")]
    public class PropertyKey
    {
        /// <summary>
        /// Allowed values for Source; SourceKeys lists the same three in this order.
        /// </summary>
        public struct SourceKey
        {
            public const string Default = "Default";
            public const string Pmd = "PMD";
            public const string Cat = "CAT";
        }

        public PropertyKey(string key, string text, string source, Unit unit)
        {
            Key = key;
            Text = text;
            Source = source;
            Unit = unit;
        }

        public static readonly IEnumerable<string> SourceKeys = new[] { SourceKey.Default, SourceKey.Pmd, SourceKey.Cat };

        /// <summary>
        /// Key is fixed at construction because PropertyKeyList uses it as the dictionary key; the
        /// other members may change.
        /// </summary>
        public string Key { get; }
        public string Source { get; set; }
        public string Text { get; set; }
        public Unit Unit { get; set; }
    }
}
