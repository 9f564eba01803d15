using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    /// <summary>
    /// Reads configurator result XML. Every method except FilterListMlfbAndQuantity and
    /// FilterCinAndZOptions accepts null and returns null or an empty list. Element names are
    /// passed as plain strings, so they only match elements without a namespace. Namespaced input
    /// must first go through NormilzeDtData or StripNS, or nothing is found.
    /// </summary>
    public static class DtResultHelper
    {
        /// <summary>
        /// The only prefix NormilzeDtData removes; other prefixes stay.
        /// </summary>
        private const string DtNamespace = "ns1";

        public struct Xml
        {
            public struct Elements
            {
                public const string Config = "config";
                public const string Mlfb = "mlfb";
                public const string Ezeile = "ezeile";
                public const string Kag = "kag";
                public const string SaveData = "savedata";
            }

            public struct Attributes
            {
                public const string Kagname = "kagname";
                public const string Material = "material";
                public const string Ordernumber = "ordernumber";
                public const string Status = "status";
                public const string Type = "type";
            }

            public struct ListElements
            {
                // position
                public const string Position = "position";
                public const string Id = "id";

                // position > entries
                public const string Entries = "entries";

                // position > entries > entry
                public const string Entry = "entry";
                public const string OrderNumber = "order-number";
                public const string Quantity = "quantity";

                // position > entries > entry > options
                public const string Options = "options";
                public const string Name = "name";
                public const string Text = "text";
                public const string Type = "type";
            }
        }

        /// <summary>
        /// converts the given dtData to an xml element structure
        /// </summary>
        /// <param name="dtData"> data to conert to xml element structure </param>
        /// <param name="withNormalize"> removes the namespace "ns1" </param>
        /// <returns> returns xml element structure if succeed, otherwise null </returns>
        public static XElement ConvertTo(string dtData, bool withNormalize = false)
        {
            // Only null yields null. An empty string fails to parse (or becomes null after
            // normalizing) and is thrown as MallProductsConfiguratorException.
            if (dtData == null)
            {
                return null;
            }

            try
            {
                if (withNormalize)
                {
                    dtData = NormilzeDtData(dtData);
                }
                return XElement.Parse(dtData);
            }
            catch (Exception e)
            {
                // The message embeds the complete input data.
                throw new MallProductsConfiguratorException($"could not convert data to 'System.Xml.Linq.XElement'\r\nData: {dtData}", e);
            }
        }

        /// <summary>
        /// removes all the namespaces of all xml elements
        /// </summary>
        /// <param name="root"> xml root element </param>
        /// <returns> xml structure without namespaces </returns>
        public static XElement StripNS(XElement root)
        {
            XName tName = root.Name.LocalName;
            // Leaf elements keep only their text. In elements that have children, text nodes are
            // dropped: <a>x<b/></a> becomes <a><b/></a>.
            object tChild = !root.HasElements ? (object) root.Value : root.Elements().Select(el => StripNS(el));
            var tResult = new XElement(tName, tChild);
            // Only namespace declarations are removed; other attributes keep their names as they
            // are.
            tResult.ReplaceAttributes(from attr in root.Attributes()
                                      where !attr.IsNamespaceDeclaration
                                      select attr);
            return tResult;
        }

        /// <summary>
        /// searches the status attribute of tag name config
        /// </summary>
        /// <param name="dtData"> xml element structure </param>
        /// <returns> status attribute value of tag name config </returns>
        public static string FilteDtStatus(XElement dtData)
        {
            if (dtData == null)
            {
                return null;
            }

            // Takes the first config element in document order, which may be the root itself.
            // Later config elements are ignored.
            XElement tConfig = dtData.DescendantsAndSelf(Xml.Elements.Config).FirstOrDefault();
            if (tConfig == null)
            {
                return null;
            }

            XAttribute tResult = tConfig.Attribute(Xml.Attributes.Status);
            return tResult?.Value;
        }

        /// <summary>
        /// creates a user input for every ezeile tag that has a kagname and a type attribute
        /// </summary>
        /// <param name="dtData"> xml element structure </param>
        /// <returns> list of user inputs </returns>
        public static IEnumerable<DtUserInput> FilterEcRowsData(XElement dtData)
        {
            var tResult = new List<DtUserInput>();
            if (dtData == null)
            {
                return tResult;
            }

            var tHEcRows = dtData.DescendantsAndSelf(Xml.Elements.Ezeile);
            foreach (var currentEcRow in tHEcRows)
            {
                // Built before the attribute checks; discarded when the row lacks kagname or type.
                var tObject = new DtUserInput
                {
                    UserText = currentEcRow.Value
                };

                var tKagName = currentEcRow.Attribute(Xml.Attributes.Kagname);
                if (tKagName == null || string.IsNullOrEmpty(tKagName.Value))
                {
                    continue;
                }

                var tType = currentEcRow.Attribute(Xml.Attributes.Type);
                if (tType == null || string.IsNullOrEmpty(tType.Value))
                {
                    continue;
                }

                tObject.KagName = tKagName.Value;
                tObject.RowType = DtUserInput.Convert(tType.Value);
                tResult.Add(tObject);
            }

            return tResult;
        }

        /// <summary>
        /// searches the kmat attribute of tag name config
        /// </summary>
        /// <param name="dtData"> xml element structure </param>
        /// <returns> kmat attribute value of tag name config </returns>
        public static string FilterKmat(XElement dtData)
        {
            if (dtData == null)
            {
                return null;
            }

            XElement tConfig = dtData.DescendantsAndSelf(Xml.Elements.Config).FirstOrDefault();
            if (tConfig == null)
            {
                return null;
            }

            // The material code comes from the "material" attribute of the first config element.
            XAttribute tResult = tConfig.Attribute(Xml.Attributes.Material);
            return tResult?.Value;
        }

        /// <summary>
        /// searches the order-number attribute of tag name mlfb
        /// </summary>
        /// <param name="dtData"> xml element structure </param>
        /// <returns>order-number attribute value of tag name mlfb</returns>
        public static IEnumerable<string> FilterMlfbs(XElement dtData)
        {
            var tResult = new List<string>();
            if (dtData == null)
            {
                return tResult;
            }

            // Order numbers are returned in document order; duplicates are kept and empty values
            // skipped.
            var tmlfbs = dtData.DescendantsAndSelf(Xml.Elements.Mlfb);
            foreach (var currentMlfb in tmlfbs)
            {
                var tOrderNumber = currentMlfb.Attribute(Xml.Attributes.Ordernumber);
                if (tOrderNumber == null)
                {
                    continue;
                }
                var tValue = tOrderNumber.Value;
                if (!string.IsNullOrEmpty(tValue))
                {
                    tResult.Add(tOrderNumber.Value);
                }
            }

            return tResult;
        }

        /// <summary>
        /// searches all tags with name kag and returns the value of its attribute kagname
        /// </summary>
        /// <param name="dtData"> xml element structure </param>
        /// <returns> list of all kagname values </returns>
        public static IEnumerable<string> FilterZOptions(XElement dtData)
        {
            var tResult = new List<string>();
            if (dtData == null)
            {
                return tResult;
            }

            var tKags = dtData.DescendantsAndSelf(Xml.Elements.Kag);
            foreach (var currentKag in tKags)
            {
                var tAttribute = currentKag.Attribute(Xml.Attributes.Kagname);
                if (tAttribute != null)
                {
                    if (!string.IsNullOrEmpty(tAttribute.Value))
                    {
                        tResult.Add(tAttribute.Value);
                    }
                }
            }

            return tResult;
        }

        public static IEnumerable<XElement> FilterMlfbsDatas(XElement dtData)
        {
            return dtData?.DescendantsAndSelf(DtResultHelper.Xml.Elements.Mlfb).ToList() ?? new List<XElement>();
        }

        /// <summary>
        /// removes "ns1:" -namespaces from the xml structure
        /// </summary>
        /// <param name="dtData"> xml structure an string representation </param>
        /// <returns> returns a new string representation of the given data </returns>
        public static string NormilzeDtData(string dtData)
        {
            // Plain text replacement. It also removes "ns1:" inside attribute values and text, and
            // leaves the declaration, e.g. <ns1:config xmlns:ns1="u"> becomes <config
            // xmlns:ns1="u">. Null or empty input returns null.
            return string.IsNullOrEmpty(dtData) ? null : dtData.Replace($"{DtNamespace}:", string.Empty);
        }

        /// <summary>
        /// Filters the save data from the DT-Data.
        /// </summary>
        /// <param name="dtData">The data to filetr.</param>
        /// <returns>The value of the first savedata tag, or null if there is none.</returns>
        public static string FilterSaveData(XElement dtData)
        {
            if (dtData == null)
            {
                return null;
            }

            var tHsaveData = dtData.DescendantsAndSelf(DtResultHelper.Xml.Elements.SaveData);
            XElement tsaveData = tHsaveData.FirstOrDefault();
            if (tsaveData == null)
            {
                return null;
            }

            var tValue = tsaveData.Value;
            // An empty savedata element is treated as absent.
            return !string.IsNullOrEmpty(tValue) ? tValue : null;
        }

        /// <summary>
        /// filters a collection of list-positions
        /// </summary>
        /// <param name="decodedData"> the decoded Data </param>
        /// <returns> the decoded Data or (if null) an empty collection </returns>
        public static IEnumerable<XElement> FilterListPositions(XElement decodedData)
        {
            // Nested position elements are returned as well, in document order.
            return decodedData?.DescendantsAndSelf(DtResultHelper.Xml.ListElements.Position).ToList()
                   ?? new List<XElement>();
        }

        public static IEnumerable<XElement> GetDescendantsAndSelf(XElement element, string nodeName)
        {
            return element?.DescendantsAndSelf(nodeName).ToList() ?? new List<XElement>();
        }

        public static Tuple<string, int> FilterListMlfbAndQuantity(XElement matchData)
        {
            // matchData must not be null. The first order-number and the first quantity are taken
            // independently, so they need not come from the same entry.
            var tOrderNumbers = matchData.DescendantsAndSelf(Xml.ListElements.OrderNumber).ToList();
            if (!tOrderNumbers.Any())
            {
                return null;
            }

            List<XElement> tQuantities = matchData.DescendantsAndSelf(Xml.ListElements.Quantity).ToList();
            if (!tQuantities.Any())
            {
                return null;
            }

            // first from given lists. If not, dont need the other
            var tOrderNumber = tOrderNumbers.FirstOrDefault();
            if (tOrderNumber == null)
            {
                return null;
            }

            var tQuantity = tQuantities.FirstOrDefault();
            if (tQuantity == null)
            {
                return null;
            }

            // Convert.ToInt32 throws FormatException for empty or non-numeric quantities and
            // OverflowException outside the int range.
            return Tuple.Create(tOrderNumber.Value, Convert.ToInt32(tQuantity.Value));
        }

        public static Tuple<string, DtUserInput> FilterCinAndZOptions(XElement matchData)
        {
            // Each of name, type and text is the first match anywhere under matchData. All three
            // must exist, or null is returned.
            var tCinName = matchData.DescendantsAndSelf(Xml.ListElements.Name).FirstOrDefault();
            var tOptionType = matchData.DescendantsAndSelf(Xml.ListElements.Type).FirstOrDefault();
            var tOptionText = matchData.DescendantsAndSelf(Xml.ListElements.Text).FirstOrDefault();
            if (tCinName == null || tOptionType == null || tOptionText == null)
            {
                return null;
            }
            var tResult = new DtUserInput
            {
                RowType = DtUserInput.Convert(tOptionType.Value),
                UserText = tOptionText.Value,
                KagName = tCinName.Value
            };
            return Tuple.Create(tCinName.Value, tResult);
        }

        public static string FilterId(XElement positionData)
        {
            // Returns the value of the first id element, or null when there is none.
            var tIds = GetDescendantsAndSelf(positionData, DtResultHelper.Xml.ListElements.Id)?.FirstOrDefault();
            return tIds?.Value;
        }
    }
}
