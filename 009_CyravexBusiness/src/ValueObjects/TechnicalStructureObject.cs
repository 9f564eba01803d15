using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Business.ValueObjects
{
    /// <summary>
    /// Represents a technical structure object of a certain structure.
    /// </summary>    
    [DebuggerDisplay("Tak={StructureKey}, Type={StructureType}, Indention={StructureIndentation}, SubStructure.Count={SubStructure.Count}")]
    public class TechnicalStructureObject
    {
        /// <summary>
        /// Gets or sets the remarks belonging to the tak.
        /// </summary>
        public ICollection<TechnicalStructureObject> Remarks { get; set; } = new List<TechnicalStructureObject>();

        /// <summary>
        /// Gets or sets the sub structure of the tak.
        /// </summary>
        public ICollection<TechnicalStructureObject> SubStructure { get; set; } = new List<TechnicalStructureObject>();

        /// <summary>
        /// Creates a new comparison data object taks data source by given parameters.
        /// </summary>
        /// <param name="key">key of the tak</param>
        /// <param name="structureType">type of the tsc structure</param>
        /// <param name="indention">indentation within the structure</param>
        /// <param name="synonym">synonym for the tak</param>
        public TechnicalStructureObject(string key, string structureType, string indention, 
            string synonym = null)
        {
            // The key is checked first, so a missing key is reported before indentation or type
            // are parsed.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            StructureKey = key;
            StructureSynonym = synonym;
            // Indentation is parsed before the type, so a bad indentation is reported even when
            // the type is also invalid.
            ConvertStructureIndentation(indention);
            ConvertStructureType(structureType);
        }

        /// <summary>
        /// Parses the indentation text into StructureIndentation, for example "2" becomes 2.
        /// </summary>
        private void ConvertStructureIndentation(string indention)
        {
            // Null and empty text both throw ArgumentNullException, while non-numeric text throws
            // InvalidOperationException further down.
            if (string.IsNullOrEmpty(indention))
            {
                throw new ArgumentNullException(nameof(indention));
            }

            int intValue;
            // int.TryParse uses the current culture and accepts a leading sign and surrounding
            // white space, so " -1" gives -1.
            if (!int.TryParse(indention, out intValue))
            {
                throw new InvalidOperationException("'" + nameof(indention) + "' could not be converted to integer value.");
            }

            StructureIndentation = intValue;
        }


        /// <summary>
        /// Gets the indentation of the tak.
        /// </summary>
        public int StructureIndentation { get; private set; }

        /// <summary>
        /// Gets the key of the tak.
        /// </summary>
        public string StructureKey { get; private set; }

        /// <summary>
        /// Gets the structure synonym of the tak.
        /// </summary>
        public string StructureSynonym { get; private set; }


        /// <summary>
        /// For possible numeric range items, gets or sets this optional collection.
        /// </summary>
        public IEnumerable<string> NumericRangeItems { get; set; }

        /// <summary>
        /// Gets the type of the tsc structure.
        /// </summary>
        public TechnicalStructureTypes StructureType { get; private set; }

        /// <summary>
        /// Converts a given string to the internal value of <see cref="TechnicalStructureObject.TechnicalStructureTypes"/>.
        /// </summary>
        /// <param name="structureType">type as string</param>
        public void ConvertStructureType(string structureType)
        {
            // This method is public and can be called again after construction to change the
            // stored type.
            if (string.IsNullOrEmpty(structureType))
            {
                throw new ArgumentNullException(nameof(structureType));
            }

            // Matching is exact and case-sensitive, so "heading" falls through to the default
            // branch.
            switch (structureType)
            {
                case "FeatureNumeric":
                    StructureType = TechnicalStructureObject.TechnicalStructureTypes.Num;
                    break;
                // The three heading-like source types all collapse to Header.
                case "Heading":
                case "Block":
                case "HeadingFree":
                    StructureType = TechnicalStructureObject.TechnicalStructureTypes.Header;
                    break;
                case "FeatureBool":
                    StructureType = TechnicalStructureObject.TechnicalStructureTypes.Bool;
                    break;
                case "Remark":
                    StructureType = TechnicalStructureObject.TechnicalStructureTypes.Remark;
                    break;
                // The text feature types and the numeric range types all end up as Text, together
                // with any unknown value.
                case "FeatureText":
                case "NumericRange":
                case "NumericRangeItem":
                // Unknown type strings do not throw; they are treated as Text.
                default:
                    StructureType = TechnicalStructureObject.TechnicalStructureTypes.Text;
                    break;
            }
        }
        
        /// <summary>
        /// The values come from ConvertStructureType and sort header, numeric, boolean, text and
        /// remark entries.
        /// </summary>
        public enum TechnicalStructureTypes
        {
            Header,
            Num,
            Bool,
            Text,
            Remark,
            Block,
            HeadingFree,
            /// <summary>
            /// Entry of the technical structure itself; the compare row header shows it as a header.
            /// </summary>
            TechnicalStructure
        }
    }
}
