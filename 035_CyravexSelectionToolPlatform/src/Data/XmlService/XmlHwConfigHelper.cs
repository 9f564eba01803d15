/*
 * Builds the property grid entries for a device type's hardware configuration import from that
 * type's XML file. The file is read through XmlService, and the first Context element whose Type
 * is HwConfigImport is selected. Every Category under each Group becomes one PropertyGridItem,
 * built by XmlService.CreatePropertyGridItem from values gathered across the Group, the Category
 * and its Option or Hyperlink children. The nested structs hold the names of that layout, which
 * the parser spells again as literals. Items come out in document order, Group by Group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.PropertyGrid;
using Cyravex.Structures;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public static class XmlHwConfigHelper
    {
        /// <summary>
        /// Constant names for the import layout, nested to mirror DeviceType, Context, Group,
        /// Category and the Option and Hyperlink children of a Category.
        /// </summary>
        public struct HwConfigImportInformation
        {
            public struct DeviceType
            {
                public const string PropertyName = "DeviceType";

                public struct Attributes
                {
                    public const string Type = "Type";
                }

                public struct Context
                {
                    public const string PropertyName = "Context";

                    public struct Attributes
                    {
                        public const string Type = "Type";
                        public const string HwConfigImport = "HwConfigImport";
                    }

                    public struct Group
                    {
                        public const string PropertyName = "Group";

                        public struct Attributes
                        {
                            public const string ElementName = "Group";
                            public const string TempText = "TempText";
                            public const string SelectionTypeId = "SelectionTypeId";
                        }

                        public struct Category
                        {
                            public const string PropertyName = "Category";

                            public struct Attributes
                            {
                                public const string DecimalPlace = "DecimalPlace";
                                public const string ElementName = "Category";
                                public const string Description = "Description";
                                public const string TempText = "TempText";
                                public const string SelectionTypeId = "SelectionTypeId";
                                public const string CategoryType = "CategoryType";
                                public const string DefaultValue = "DefaultValue";
                                public const string Enabled = "Enabled";
                                public const string Min = "Min";
                                public const string Max = "Max";
                                public const string StepSize = "StepSize";
                            }

                            public struct Element
                            {
                                public struct Attributes
                                {
                                    public const string Index = "Index";
                                    public const string UriTextId = "UriTextId";
                                    public const string UriId = "UriId";
                                }
                                public struct Names
                                {
                                    public const string Hyperlink = "Hyperlink";
                                }
                            }

                            public struct Option
                            {
                                public const string PropertyName = "Option";

                                public struct Attributes
                                {
                                    public const string ElementName = "Option";
                                    public const string TempText = "TempText";
                                    public const string SelectionTypeId = "SelectionTypeId";
                                    public const string Value = "Value";
                                }
                            }
                        }
                    }
                }
            }
        }

        public static List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType)
        {
            // The file is located by device family name and device type name, and the reader is
            // parsed in a single pass.
            var xmlReader = XmlService.GetXmlReader(XmlService.GetXmlFilePathByDeviceType(deviceType.DeviceFamily.Name, deviceType.Name));

            return DeserilizeHwConfigInformations(xmlReader);
        }

        /// <summary>
        /// The whole document is loaded before searching, so the file must be well-formed XML, or
        /// XElement.Load throws XmlException.
        /// </summary>
        private static List<PropertyGridItem> DeserilizeHwConfigInformations(XmlTextReader xmlReader)
        {
            var doc = XElement.Load(xmlReader);

            // The Context may sit at any depth; when no Context has Type HwConfigImport, the null
            // goes on and makes the next method throw ArgumentNullException.
            var ctxsElement = doc.Descendants("Context").FirstOrDefault(element => element.Attribute("Type") != null && element.Attribute("Type").Value == "HwConfigImport");

            return DeserilizePropertyGridItem(ctxsElement);
        }

        /// <summary>
        /// All state variables live outside the loops. An attribute missing on a later Group, or an
        /// Option's Value, keeps the value from an earlier one; Category values are reset per Category.
        /// </summary>
        private static List<PropertyGridItem> DeserilizePropertyGridItem(XElement xmlElement)
        {
            var propertyGridItems = new List<PropertyGridItem>();

            //
            // this creates a PropertyGridItem based on a context node
            //

            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }
            /////////////////////////////
            /// Group
            /////////////////////////////
            string selectionTypeId = null;
            /////////////////////////////
            /// Category
            /////////////////////////////
            string groupDescriptionId = null;
            string categoryDescriptionId = null;
            string categoryTypeId = null;
            string defaultValue = null;
            /////////////////////////////
            /// Options
            /////////////////////////////
            string optionTypeId = null;
            string optionValue = null;
            /////////////////////////////
            /// Numeric
            /////////////////////////////
            string minValue = null;
            string maxValue = null;
            string stepSize = null;
            string decimalPlaces = null;
            /////////////////////////////
            /// Hyperlink
            /////////////////////////////

            var hyperLinkElements = new List<Tuple<string, string>>();

            // Reset to this default for every category that omits Enabled.
            var enabled = false; // default to 'false' - better to have it set explicitly from the xml config
            // Expand stays false for Groups that come before the first Group that sets it.
            bool expand = false;

            // Starts empty and is replaced only by a ListBox or ComboBox category, so items of
            // other types get the options of the most recent list category, or this empty
            // dictionary.
            var optionDictionary = new Dictionary<string, object>();

            // Descendants also returns nested Groups; each Category is visited only through its
            // nearest Group.
            var propertyGridGroupItems = xmlElement.Descendants("Group");
            // Descendants lists Groups in document order, with an outer Group before the Groups
            // nested in it.
            foreach (var groupItem in propertyGridGroupItems)
            {
                var groupId = groupItem.Attribute("SelectionTypeId");
                // Until some Group sets SelectionTypeId, selectionTypeId stays null and its
                // categories produce no item.
                if (groupId != null)
                {
                    selectionTypeId = groupId.Value;
                }

                var expandAttribute = groupItem.Attribute("Expand");
                if (expandAttribute != null)
                {
                    // Convert.ToBoolean accepts only true or false, in any letter case and with
                    // surrounding white space; any other text throws FormatException and ends the
                    // whole parse.
                    expand = Convert.ToBoolean(expandAttribute.Value);
                }
                
                // Categories are taken at any depth below this Group, so a Category wrapped in
                // another element still counts.
                foreach (var propertyGridItem in groupItem.Descendants("Category").Where(category => category.Ancestors("Group").First() == groupItem))
                {
                    groupDescriptionId = null;
                    categoryDescriptionId = null;
                    categoryTypeId = null;
                    defaultValue = null;
                    enabled = false;
                    minValue = null;
                    maxValue = null;
                    stepSize = null;
                    decimalPlaces = null;

                    var categoryId = propertyGridItem.Attribute("SelectionTypeId");
                    if (categoryId != null)
                    {
                        // The Category's SelectionTypeId is kept in groupDescriptionId and passed
                        // in that position to CreatePropertyGridItem, next to the Group's
                        // selectionTypeId.
                        groupDescriptionId = categoryId.Value;
                    }

                    var descriptionIdAttribute = propertyGridItem.Attribute("Description");
                    if (descriptionIdAttribute != null)
                    {
                        categoryDescriptionId = descriptionIdAttribute.Value;
                    }

                    var categoryTypeIdAttribute = propertyGridItem.Attribute("CategoryType");
                    if (categoryTypeIdAttribute != null)
                    {
                        categoryTypeId = categoryTypeIdAttribute.Value;
                    }

                    var defaultValueAttribute = propertyGridItem.Attribute("DefaultValue");
                    if (defaultValueAttribute != null)
                    {
                        defaultValue = defaultValueAttribute.Value;
                    }

                    var enabledAttribute = propertyGridItem.Attribute("Enabled");
                    if (enabledAttribute != null)
                    {
                        // Boolean.Parse accepts the same forms as Convert.ToBoolean above, and any
                        // other text throws.
                        enabled = Boolean.Parse(enabledAttribute.Value);
                    }

                    // A category without CategoryType matches no case below.
                    switch (categoryTypeId)
                    {
                        case "ListBox":
                        case "ComboBox":
                            // A fresh dictionary is made for each list category, so adding options
                            // here never touches the dictionary handed to earlier items.
                            optionDictionary = new Dictionary<string, object>();

                            // Option elements at any depth under the Category are read in document
                            // order.
                            foreach (var setting in propertyGridItem.Descendants("Option"))
                            {
                                optionTypeId = null;
                                // Two Options with the same SelectionTypeId in one Category make
                                // Dictionary.Add throw ArgumentException.
                                var typeIdAttribute = setting.Attribute("SelectionTypeId");
                                if (typeIdAttribute != null)
                                {
                                    optionTypeId = typeIdAttribute.Value;
                                }

                                var valueAttribute = setting.Attribute("Value");
                                if (valueAttribute != null)
                                {
                                    // Example: Option A with Value 1 followed by Option B without
                                    // Value maps both A and B to 1, because optionValue is not
                                    // reset even between categories.
                                    optionValue = valueAttribute.Value;
                                }

                                // optionTypeId is reset for each option, so an Option without
                                // SelectionTypeId is skipped.
                                if (optionTypeId != null)
                                {
                                    // value can be null - thus only check for optionTypeId
                                    optionDictionary.Add(optionTypeId, optionValue);
                                }
                            }
                            break;

                        case "NumericUpDown":
                            if (categoryId != null)
                            {
                                groupDescriptionId = categoryId.Value;
                            }

                            // Min, Max, StepSize and DecimalPlace are kept as strings and passed
                            // on unparsed; any that are absent stay null, since they were reset
                            // for this Category.
                            var minElement = propertyGridItem.Attribute("Min");
                            if (minElement != null)
                            {
                                minValue = minElement.Value;
                            }

                            var maxElement = propertyGridItem.Attribute("Max");
                            if (maxElement != null)
                            {
                                maxValue = maxElement.Value;
                            }

                            var stepSizeAttribute = propertyGridItem.Attribute("StepSize");
                            if (stepSizeAttribute != null)
                            {
                                stepSize = stepSizeAttribute.Value;
                            }

                            var decimalPlaceAttribute = propertyGridItem.Attribute("DecimalPlace");
                            if (decimalPlaceAttribute != null)
                            {
                                decimalPlaces = decimalPlaceAttribute.Value;
                            }
                            break;

                        case "TextWithHyperLink":
                            if (categoryId != null)
                            {
                                groupDescriptionId = categoryId.Value;
                            }

                            var hyperlinks = propertyGridItem.Descendants("Hyperlink");

                            var linkListSorted = new List<Tuple<string, string, string>>();

                            foreach (var hyperlink in hyperlinks)
                            {
                                // Each Hyperlink must carry Index, UriTextId and UriId; a link
                                // with an empty value in any of them is left out.
                                var indexElement = hyperlink.Attribute("Index").Value;
                                var textElement = hyperlink.Attribute("UriTextId").Value;
                                var uriElement = hyperlink.Attribute("UriId").Value;

                                if (!string.IsNullOrEmpty(indexElement) && !string.IsNullOrEmpty(textElement) && !string.IsNullOrEmpty(uriElement))
                                {
                                    linkListSorted.Add(new Tuple<string, string, string>(indexElement, textElement, uriElement));
                                }
                            }

                            // Links are ordered by their Index text using string comparison, and
                            // only the text and URI ids are kept.
                            var sortedItems = linkListSorted.OrderBy(linkItem => linkItem.Item1);

                            // Each hyperlink category gets its own list; later non-hyperlink items
                            // receive the most recent one.
                            hyperLinkElements = new List<Tuple<string, string>>();
                            // Example: Index 2 with (T2, U2) and Index 1 with (T1, U1) give [(T1,
                            // U1), (T2, U2)].
                            hyperLinkElements.AddRange(sortedItems.Select(sortedhyperLinkElement => new Tuple<string, string>(sortedhyperLinkElement.Item2, sortedhyperLinkElement.Item3)));

                            // Throws when no complete hyperlink has been collected for this
                            // category.
                            if (!hyperLinkElements.Any())
                            {
                                // The exception ends the whole parse, so the items already built
                                // for earlier categories are lost with it.
                                throw new ArgumentNullException("xmlElement");
                            }
                            break;
                    }

                    // Every Category yields an item once a Group's SelectionTypeId has been seen.
                    // This includes a Category whose type matched no case, which then carries the
                    // option and hyperlink lists left over from earlier categories.
                    if (selectionTypeId != null)
                    {
                        propertyGridItems.Add(XmlService.CreatePropertyGridItem(selectionTypeId, groupDescriptionId, categoryDescriptionId, optionDictionary, categoryTypeId, defaultValue, enabled, minValue, maxValue, stepSize, decimalPlaces, hyperLinkElements, expand));
                    }
                }
            }

            // An import Context with no Group, or with Groups that have no Category, returns an
            // empty list.
            return propertyGridItems;
        }
    }
}
