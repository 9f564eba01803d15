/*
 * Loads the application's XML data files from a data folder under the application base directory
 * and turns them into decision graphs, property-grid items, article conditions, compare keys,
 * feature ids, technical structure trees, country codes and a radio licence tree. Path helpers
 * build each file path from a device family, a device type or a catalog item, and GetXmlReader
 * opens the file with external resolution switched off. Decision graphs are built top-down: the
 * root node is added first, then each SelectionGroup, its SelectionCategory children and their
 * SelectionOption children, each created through the caller's factory and linked to its parent.
 * Property-grid data goes through DeserializeDeviceSettingsNodes, which picks a Context by its
 * Type attribute and turns each Category into one item. The nested structs hold the element and
 * attribute names these parsers search for.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Business.Services;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.PropertyGrid;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Cyravex.Windows;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    /// <summary>
    /// Implements IXmlService. The instance methods resolve a file path and hand it to static
    /// parsers. The class holds no instance fields, so each parsing call shown here loads its file
    /// from disk again.
    /// </summary>
    public class XmlService : IXmlService
    {
        #region Constants

        /// <summary>
        /// Appended to every family and device-type file name built by the path helpers. For
        /// example, family "Pumps" gives "Pumps\Pumps.xml".
        /// </summary>
        public const string XmlFileExtension = ".xml";
        public const string TopConnect = "TopConnect";
        public const string TechnicalStructurXml = @"Other\\TechnicalCompareScheme" + XmlFileExtension;
        /// <summary>
        /// Relative to GetLocation() and joined to it by plain concatenation. GetCountryIsoCode
        /// therefore reads GetLocation() followed directly by "Other\CountryIsoMapping.xml".
        /// </summary>
        public const string CountryIsoCodeXml = @"Other\CountryIsoMapping" + XmlFileExtension;
        /// <summary>
        /// Joined to GetLocation() through Path.Combine in GetRadioLicenceXml, unlike the other
        /// relative paths in this class, which are concatenated as strings.
        /// </summary>
        public const string IwlanRadioLicenceXml = @"Other\IWlanRadioLicences" + XmlFileExtension;

        #endregion

        #region Methods

        /// <summary>
        /// Copies every attribute of the XML element onto the graph node under its local name, but
        /// only for keys the node does not already hold, so values set explicitly by the factory or
        /// by the copy-path and evaluation helpers take precedence. For example, an option whose
        /// attributes are Type="X" and Foo="1" keeps the Type the code derived from the element and
        /// gains the property Foo = "1". Callers run it as the last step before linking the node
        /// into the graph.
        /// </summary>
        private static void AddAdditionalProperties(XElement xElement, INode selectionNode)
        {
            foreach (var attr in xElement.Attributes().Where(attr => !selectionNode.Properties.ContainsKey(attr.Name.LocalName)))
            {
                selectionNode.Properties.SetKeyValue(attr.Name.LocalName, attr.Value);
            }
        }

        /// <summary>
        /// Reads only the first CopySelectionOptionPath element and stores each of its three ids
        /// that is present under a key with the prefix "CopySelectionOptionPath.". For example,
        /// SelectionGroupTypeId="G1" becomes the property
        /// "CopySelectionOptionPath.SelectionGroupTypeId" = "G1". A missing attribute adds no key.
        /// The method returns the same node it was given, so the caller's reassignment keeps the
        /// same reference.
        /// </summary>
        private static SelectionOption AddCopySelectionOptionPathValues(SelectionOption optGraphSelectionNode,
            IEnumerable<XElement> copySelectionOptionPath)
        {
            XElement copySelectionOptionXElement = copySelectionOptionPath.FirstOrDefault();
            if (copySelectionOptionXElement != null)
            {
                XAttribute copySelectionOptionSelectionGroupTypeIdXAttribute = copySelectionOptionXElement.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.CopySelectionOptionPath.SelectionGroupTypeId);
                XAttribute copySelectionOptionSelectionCategoryTypeIdXAttribute = copySelectionOptionXElement.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.CopySelectionOptionPath.SelectionCategoryTypeId);
                XAttribute copySelectionOptionSelectionOptionTypeIdXAttribute = copySelectionOptionXElement.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.CopySelectionOptionPath.SelectionOptionTypeId);

                if (copySelectionOptionSelectionGroupTypeIdXAttribute != null)
                    optGraphSelectionNode.Properties.Add("CopySelectionOptionPath.SelectionGroupTypeId", copySelectionOptionSelectionGroupTypeIdXAttribute.Value);
                if (copySelectionOptionSelectionCategoryTypeIdXAttribute != null)
                    optGraphSelectionNode.Properties.Add("CopySelectionOptionPath.SelectionCategoryTypeId", copySelectionOptionSelectionCategoryTypeIdXAttribute.Value);
                if (copySelectionOptionSelectionOptionTypeIdXAttribute != null)
                    optGraphSelectionNode.Properties.Add("CopySelectionOptionPath.SelectionOptionTypeId", copySelectionOptionSelectionOptionTypeIdXAttribute.Value);
            }

            return optGraphSelectionNode;
        }

        /// <summary>
        /// Reads only the first SelectionOptionEvalution element and stores its EvaluationType and
        /// TargetSelectionOptionTypeId, when present, under keys with the prefix
        /// "SelectionOptionEvalution.". For example, EvaluationType="Max" becomes the property
        /// "SelectionOptionEvalution.EvaluationType" = "Max". The node is returned unchanged apart
        /// from these keys.
        /// </summary>
        private static SelectionOption AddEvaluationSelectionOptionValues(SelectionOption optGraphSelectionNode, IEnumerable<XElement> evaluationSelectionOptionValues)
        {
            XElement evaluationSelectionOption = evaluationSelectionOptionValues.FirstOrDefault();

            if (evaluationSelectionOption != null)
            {
                XAttribute evaluationSelectionOptionEvaluationType = evaluationSelectionOption.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.SelectionOptionEvalution.EvaluationType);
                XAttribute evaluationSelectionOptionTargetSelectionOptionType = evaluationSelectionOption.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.SelectionOptionEvalution.TargetSelectionOptionTypeId);

                if (evaluationSelectionOptionEvaluationType != null)
                    optGraphSelectionNode.Properties.Add("SelectionOptionEvalution.EvaluationType", evaluationSelectionOptionEvaluationType.Value);
                if (evaluationSelectionOptionTargetSelectionOptionType != null)
                    optGraphSelectionNode.Properties.Add("SelectionOptionEvalution.TargetSelectionOptionTypeId", evaluationSelectionOptionTargetSelectionOptionType.Value);
            }

            return optGraphSelectionNode;
        }

        /// <summary>
        /// Builds a plain option, used for CheckBox and for any unrecognised SelectionOptionType,
        /// with four properties: SelectionTypeId, Type, TableColumn and TableValue. Unlike the list
        /// and spinner builders, this path requires both SelectionTypeId and TableValue. It throws
        /// XmlException when either is missing, which stops the whole graph load. The factory node
        /// is converted with as, so a node of another type comes back as null.
        /// </summary>
        private static SelectionOption CreateDefaultSelectionOption(XElement optionGraphNode, XAttribute optSelectionTypeIdAttribute, AbstractGraphFactory factory, string optType)
        {
            if (optSelectionTypeIdAttribute == null)
            {
                throw new XmlException("No data for SelectionTypeId attribute found");
            }

            // TableColumn is optional and becomes an empty string when absent. TableValue, checked
            // next, is mandatory.
            string tableColumn = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn)?.Value ?? string.Empty;

            XAttribute tableValueAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableValue);
            if (tableValueAttribute == null)
            {
                throw new XmlException("No data for TableValue attribute found");
            }

            return (optSelectionTypeIdAttribute != null ?
                factory.CreateNode(
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionTypeId, optSelectionTypeIdAttribute.Value),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Type, optType),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn, tableColumn),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableValue, tableValueAttribute.Value))
                : factory.CreateNode()) as SelectionOption;
        }

        /// <summary>
        /// Builds a ComboBox option. Its value list is a deferred LINQ query over the
        /// SelectionOptionValue descendants and is stored as a query rather than a list. As a
        /// result, ValueList is evaluated again against the loaded XML each time it is enumerated.
        /// Each value element yields one pair keyed by its SelectionTypeId, with its Value as the
        /// pair value, and elements missing either attribute are dropped. For example,
        /// SelectionOptionValue SelectionTypeId="V1" Value="24" gives the pair ("V1", "24").
        /// </summary>
        private static SelectionOption CreateListOption(XElement optionGraphNode, XAttribute optSelectionTypeId, AbstractGraphFactory factory, string optType)
        {
            // Descendants matches value elements at any depth below the option, in document order,
            // and that order becomes the order of the list.
            IEnumerable<KeyValuePair<string, object>> selectionOptions = optionGraphNode.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.SelectionOptionValue.ElementName)
            .Select(selectionOptionValue => new { selectionOptionValue, xAttribute = selectionOptionValue.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Value) })
            .Where(a => a.xAttribute != null)
            .Select(a => new { a, attribute = a.selectionOptionValue.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionTypeId) })
            .Where(a => a.attribute != null)
            .Select(a => new KeyValuePair<string, object>(a.attribute.Value, a.a.xAttribute.Value));
            // Stays null when there is no TargetUnit attribute; otherwise it holds the result of
            // Unit.ParseName applied to the attribute text.
            Unit unit = null;

            XAttribute targetUnitAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TargetUnit);
            if (targetUnitAttribute != null)
            {
                unit = Unit.ParseName(targetUnitAttribute.Value);
            }

            XAttribute tableColumnAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn);
            string tableColumn = string.Empty;
            if (tableColumnAttribute != null)
            {
                tableColumn = tableColumnAttribute.Value;
            }

            XAttribute conditionAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.ValueCondition);
            // "Equal" is the comparison used when ValueCondition is absent. The same value goes
            // into the node properties and into the ValueCondition member below, so the two always
            // agree.
            string condition = "Equal";
            if (conditionAttribute != null)
            {
                condition = conditionAttribute.Value;
            }

            // This is a direct cast, so a non-null factory node that is not a ListOption throws
            // InvalidCastException. Without a SelectionTypeId the factory receives no properties,
            // so TableColumn is not stored, while ValueList, TargetUnit and ValueCondition are
            // still set below.
            var listOption = (ListOption)(optSelectionTypeId != null ? factory.CreateNode(
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionTypeId, optSelectionTypeId.Value),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Type, optType),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn, tableColumn),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.ValueCondition, condition)
                ) : factory.CreateNode());

            listOption.ValueList = selectionOptions;
            listOption.TargetUnit = unit;
            listOption.ValueCondition = condition;
            return listOption;
        }

        /// <summary>
        /// Packs one Category into the key set read by PropertyGridItemFactory. Topic is the group
        /// id, SettingName is the category id, PossibleValues holds the list entries, and
        /// CurrentValue starts equal to DefaultValue. The first six arguments must be non-null, so
        /// every Category that reaches this method needs SelectionTypeId, Description, CategoryType
        /// and DefaultValue, or ArgumentNullException ends the whole parse. Min, Max, StepSize and
        /// HyperLinks pass through even when null, and DecimalPlace falls back to "0".
        /// </summary>
        public static PropertyGridItem CreatePropertyGridItem(
            string selectionGroup,
            string selectionCategory,
            string selectionCategoryDescription,
            Dictionary<string, object> selectionOptions,
            string selectionCategoryType,
            string defaultValue,
            bool enabled,
            string minValue,
            string maxValue,
            string stepSizeValue,
            string decimalPlaceValue,
            IList<Tuple<string, string>> hyperLinks,
            bool expand)
        {
            if (selectionGroup == null)
            {
                throw new ArgumentNullException("selectionGroup");
            }

            if (selectionCategory == null)
            {
                throw new ArgumentNullException("selectionCategory");
            }

            if (selectionCategoryDescription == null)
            {
                throw new ArgumentNullException("selectionCategoryDescription");
            }

            if (selectionOptions == null)
            {
                throw new ArgumentNullException("selectionOptions");
            }

            if (selectionCategoryType == null)
            {
                throw new ArgumentNullException("selectionCategoryType");
            }

            if (defaultValue == null)
            {
                throw new ArgumentNullException("defaultValue");
            }

            return PropertyGridItemFactory.CreatePropertyGridItem(new KeyValueContainer<string, object>
            {
                Properties =
                {
                    {"Topic", selectionGroup},
                    {"SettingName", selectionCategory},
                    {"Description", selectionCategoryDescription},
                    {"PossibleValues", selectionOptions},
                    {"ValueType", selectionCategoryType},
                    {"DefaultValue", defaultValue},
                    {"CurrentValue", defaultValue},
                    {"Enabled", enabled},
                    {"Expand", expand},
                    {"Min", minValue},
                    {"Max", maxValue},
                    {"StepSize", stepSizeValue},
                    {"DecimalPlace", decimalPlaceValue ?? "0"},
                    {"HyperLinks", hyperLinks}
                }
            });
        }

        /// <summary>
        /// Creates one SelectionCategory node for each SelectionCategory element found below the
        /// group element, links it to groupGraphNode and then builds its options. Elements without
        /// a SelectionCategoryType attribute are skipped together with all their options. A missing
        /// TableColumn or OptionType becomes an empty string.
        /// </summary>
        protected static void CreateSelectionCategoryNodes(IDecisionGraph graph, XElement groupNode, SelectionGroup groupGraphNode, AbstractGraphFactory factory)
        {
            // Descendants reaches category elements at any depth below the group element, not only
            // its direct children.
            foreach (var element in groupNode.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.ElementName))
            {
                var optSelectionTypeIdAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.SelectionTypeId);
                var optXmlType = element.Name.LocalName;
                var groupXmlType = element.Attribute("SelectionCategoryType");
                var tableColumnAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.TableColumn);
                var optionTypeAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.OptionType);

                var tableColumn = tableColumnAttribute == null ? "" : tableColumnAttribute.Value;
                var optionType = optionTypeAttribute == null ? "" : optionTypeAttribute.Value;
                var cloneableAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.Cloneable);
                // Cloneable defaults to false. Boolean.TryParse accepts "true" and "false" in any
                // letter case, with surrounding spaces, and any other text also leaves false. The
                // value is stored as "True" or "False" through the invariant ToString.
                var cloneable = false;
                if (cloneableAttribute != null && !Boolean.TryParse(cloneableAttribute.Value, out cloneable))
                {
                    cloneable = false;
                }
                if (groupXmlType != null)
                {
                    // With a SelectionTypeId the node gets six explicit properties. Without one
                    // the factory receives none, and the element's attributes reach the node only
                    // through AddAdditionalProperties on the next step.
                    var categoryGraphNode = (optSelectionTypeIdAttribute != null ?
                                        factory.CreateNode(
                                            new KeyValuePair<string, object>(
                                                DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.SelectionTypeId,
                                                optSelectionTypeIdAttribute.Value),
                                            new KeyValuePair<string, object>(
                                                DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.Type, optXmlType),
                                            new KeyValuePair<string, object>(
                                                "SelectionCategoryType",
                                                groupXmlType.Value),
                                            new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.TableColumn, tableColumn),
                                            new KeyValuePair<string, object>(
                                                DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.OptionType, optionType),
                                            new KeyValuePair<string, object>(
                                                DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.Attributes.Cloneable, cloneable.ToString(CultureInfo.InvariantCulture)))
                                        : factory.CreateNode());

                    AddAdditionalProperties(element, categoryGraphNode);

                    // The category is added under its group before CreateSelectionOptionNodes
                    // runs, so each option is attached to a parent that is already in the graph.
                    graph.Add(groupGraphNode, categoryGraphNode as SelectionCategory);
                    CreateSelectionOptionNodes(graph, element, categoryGraphNode as SelectionCategory, factory);
                }
            }
        }

        /// <summary>
        /// Catalog-item counterpart of the DeviceFamily overload, with the same logic. Each
        /// SelectionGroup element anywhere below the DecisionGraph element becomes a node under the
        /// root, but only when it has a SelectionGroupType attribute. Groups without that attribute
        /// are skipped along with every category inside them.
        /// </summary>
        protected static void CreateSelectionGroupNodes(IDecisionGraph graph, XElement element, CatalogItem deviceFamilyLayerNode, AbstractGraphFactory factory)
        {
            foreach (var groupNode in element.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.ElementName))
            {
                var selecctionTypeIdAttribute = groupNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionTypeId);
                var xmlType = groupNode.Name.LocalName;
                var groupType = groupNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionGroupType);
                if (groupType != null)
                {
                    // Without a SelectionTypeId the factory creates a bare node. Its attributes,
                    // including SelectionGroupType, then arrive only through
                    // AddAdditionalProperties.
                    var treeGroup = selecctionTypeIdAttribute != null
                                    ? factory.CreateNode(
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionTypeId,
                                            selecctionTypeIdAttribute.Value),
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.Type,
                                            xmlType),
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionGroupType,
                                            groupType.Value)
                                        )
                                    : factory.CreateNode();

                    AddAdditionalProperties(groupNode, treeGroup);

                    // The group is linked to the root before its categories are built, keeping the
                    // parent-first order used at every level of the graph.
                    graph.Add(deviceFamilyLayerNode, treeGroup as SelectionGroup);
                    CreateSelectionCategoryNodes(graph, groupNode, treeGroup as SelectionGroup, factory);
                }
            }
        }

        /// <summary>
        /// Same steps as the CatalogItem overload, with the DeviceFamily node as the parent. Any
        /// change to one overload needs the same change in the other to keep both graph sources
        /// consistent.
        /// </summary>
        protected static void CreateSelectionGroupNodes(IDecisionGraph graph, XElement element, DeviceFamily deviceFamilyNode, AbstractGraphFactory factory)
        {
            foreach (var groupNode in element.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.ElementName))
            {
                var selecctionTypeIdAttribute = groupNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionTypeId);
                var xmlType = groupNode.Name.LocalName;
                var groupType = groupNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionGroupType);
                if (groupType != null)
                {
                    var treeGroup = selecctionTypeIdAttribute != null
                                    ? factory.CreateNode(
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionTypeId,
                                            selecctionTypeIdAttribute.Value),
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.Type,
                                            xmlType),
                                        new KeyValuePair<string, object>(
                                            DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.Attributes.SelectionGroupType,
                                            groupType.Value)
                                        )
                                    : factory.CreateNode();

                    AddAdditionalProperties(groupNode, treeGroup);

                    graph.Add(deviceFamilyNode, treeGroup as SelectionGroup);
                    CreateSelectionCategoryNodes(graph, groupNode, treeGroup as SelectionGroup, factory);
                }
            }
        }

        /// <summary>
        /// For each SelectionOption element below the category, picks a builder from its
        /// SelectionOptionType, adds any CopySelectionOptionPath and SelectionOptionEvalution data,
        /// copies the remaining attributes and links the node under the category. A missing
        /// SelectionOptionType throws FactoryException and aborts the load.
        /// </summary>
        protected static void CreateSelectionOptionNodes(IDecisionGraph graph, XElement categoryNode, SelectionCategory catGraphNode, AbstractGraphFactory factory)
        {
            // Descendants finds options at any depth below the category element.
            foreach (var element in categoryNode.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.ElementName))
            {
                var optSelectionTypeIdAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionTypeId);
                var optXmlTypeAttribute = element.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionOptionType);
                if (optXmlTypeAttribute == null)
                {
                    throw new FactoryException("optXmlType ist NULL");
                }

                // Maps the XML control name to a node type: CheckBox gives BooleanOption, Spinner
                // gives SpinnerOption and ComboBox gives ListOption. Any other value leaves the
                // empty string, which the next switch sends to CreateDefaultSelectionOption with
                // an empty Type.
                string optType = string.Empty;
                switch (optXmlTypeAttribute.Value)
                {
                    case DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Values.CheckBox:
                        optType = "BooleanOption";
                        break;

                    case DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Values.Spinner:
                        optType = "SpinnerOption";
                        break;

                    case DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Values.ComboBox:
                        optType = "ListOption";
                        break;
                }

                SelectionOption optGraphSelectionNode;
                // BooleanOption, like unknown types, falls into the default branch. Checkbox
                // options therefore need both SelectionTypeId and TableValue, while list and
                // spinner options need neither.
                switch (optType)
                {
                    case "ListOption":
                        optGraphSelectionNode = CreateListOption(element, optSelectionTypeIdAttribute, factory, optType);
                        break;
                    case "SpinnerOption":
                        optGraphSelectionNode = CreateSpinnerOption(element, optSelectionTypeIdAttribute, factory, optType);
                        break;
                    default:
                        optGraphSelectionNode = CreateDefaultSelectionOption(element, optSelectionTypeIdAttribute, factory, optType);
                        break;
                }
                
                // Descendants also reaches nested elements, so a path element anywhere under the
                // option counts, but only the first one is read.
                IEnumerable<XElement> copySelectionOptionPathXElements = element.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.CopySelectionOptionPath.ElementName);
                if (copySelectionOptionPathXElements.Any())
                {
                    optGraphSelectionNode = AddCopySelectionOptionPathValues(optGraphSelectionNode, copySelectionOptionPathXElements);
                }

                IEnumerable<XElement> evaluationSelectionOptionXElements = element.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.SelectionOptionEvalution.ElementName);
                if (evaluationSelectionOptionXElements.Any())
                {
                    optGraphSelectionNode = AddEvaluationSelectionOptionValues(optGraphSelectionNode, evaluationSelectionOptionXElements);
                }

                // Runs after the explicit, copy-path and evaluation keys are set, so it adds only
                // attributes whose names are new to the node.
                AddAdditionalProperties(element, optGraphSelectionNode);

                graph.Add(catGraphNode, optGraphSelectionNode);
            }
        }

        /// <summary>
        /// Builds a Spinner option whose limits stay as text. Min and Max default to empty strings,
        /// StepSize to "1", DecimalPlace to "0" and ValueCondition to "Equal", and none of them is
        /// parsed or range-checked here. For Min="0" Max="100" with no StepSize, the node gets Min
        /// "0", Max "100", StepSize "1" and DecimalPlace "0". Without a SelectionTypeId the factory
        /// gets no properties, and only the attributes actually present reach the node later,
        /// through AddAdditionalProperties and without these defaults.
        /// </summary>
        private static SelectionOption CreateSpinnerOption(XElement optionGraphNode, XAttribute optSelectionTypeId, AbstractGraphFactory factory, string optType)
        {
            string tableColumn = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn)?.Value ?? string.Empty;
            XAttribute conditionAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.ValueCondition);
            string minimum = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Min)?.Value ?? string.Empty;
            XAttribute maxAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Max);
            XAttribute stepSizeAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.StepSize);
            string stepSize = "1";
            if (stepSizeAttribute != null)
            {
                stepSize = stepSizeAttribute.Value;
            }
            XAttribute decimalPlaceAttribute = optionGraphNode.Attribute(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.DecimalPlace);
            string decimalPlace = "0";
            if (decimalPlaceAttribute != null)
            {
                decimalPlace = decimalPlaceAttribute.Value;
            }
            string maximum = maxAttribute?.Value ?? String.Empty;
            return (optSelectionTypeId != null ? factory.CreateNode(
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.SelectionTypeId, optSelectionTypeId.Value),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Type, optType),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.TableColumn, tableColumn),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Min, minimum),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.Max, maximum),
                new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.ValueCondition, conditionAttribute?.Value ?? "Equal"),
                 new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.StepSize, stepSize),
                 new KeyValuePair<string, object>(
                    DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.SelectionGroup.SelectionCategory.SelectionOption.Attributes.DecimalPlace, decimalPlace)
                ) : factory.CreateNode()) as SelectionOption;
        }

        /// <summary>
        /// Collects the PropertyKey of every Property inside any Comparer element of the file,
        /// skipping Properties that lack one. ToList runs the query immediately, so the returned
        /// list no longer depends on the XML tree.
        /// </summary>
        private static IEnumerable<string> DeserializComparePropertiesData(string getXmlFilePath)
        {
            return XElement.Load(GetXmlReader(getXmlFilePath)).Descendants(
                DesicionGraph.Elements.DeviceFamily.Context.Comparer.Attributes.ElementName)
                .Descendants(DesicionGraph.Elements.DeviceFamily.Context.Comparer.Property.Attributes.ElementName)
                .Select(compareProperty => compareProperty.Attribute(DesicionGraph.Elements.DeviceFamily.Context.Comparer.Property.Attributes.PropertyKey))
                .Where(attribute => attribute != null)
                .Select(attribute => attribute.Value).ToList();
        }

        /// <summary>
        /// Delegates to AssistentMlfbConfiguratorXmlHelper; no parsing in this class is involved.
        /// </summary>
        public IEnumerable<MlfbConfiguration> DeserializeAssistenMlfbConfiguration(DeviceType deviceType)
        {
            return AssistentMlfbConfiguratorXmlHelper.DeserializeAssistentMlfbConfiguration(deviceType);
        }

        /// <summary>
        /// Fills graph from a DecisionGraph element, with deviceFamilyLayer as its root. A null
        /// element, which arrives when the file has no DecisionGraph element, throws
        /// ArgumentNullException. A ShowArticles attribute on the element is copied onto the root
        /// node. The root is then added before any group, so every group is attached to a node
        /// already in the graph.
        /// </summary>
        private static void DeserializeDecisionGraph(XElement element, IDecisionGraph graph, AbstractGraphFactory factory, CatalogItem deviceFamilyLayer)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (null == deviceFamilyLayer)
            {
                throw new ArgumentNullException("deviceFamilyLayer");
            }
            var showArticlesAttribute = element.Attribute(DesicionGraph.Attributes.ShowArticles);
            if (showArticlesAttribute != null)
                deviceFamilyLayer.Properties.SetKeyValue(DesicionGraph.Attributes.ShowArticles, showArticlesAttribute.Value);

            graph.Add(deviceFamilyLayer);
            CreateSelectionGroupNodes(graph, element, deviceFamilyLayer, factory);
        }

        /// <summary>
        /// DeviceFamily counterpart of the overload above, with the same checks and the same order
        /// of steps.
        /// </summary>
        private static void DeserializeDecisionGraph(XElement element, IDecisionGraph graph, AbstractGraphFactory factory, DeviceFamily deviceFamily)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (null == deviceFamily)
            {
                throw new ArgumentNullException("deviceFamily");
            }
            var showArticlesAttribute = element.Attribute(DesicionGraph.Attributes.ShowArticles);
            if (showArticlesAttribute != null)
                deviceFamily.Properties.SetKeyValue(DesicionGraph.Attributes.ShowArticles, showArticlesAttribute.Value);

            graph.Add(deviceFamily);
            CreateSelectionGroupNodes(graph, element, deviceFamily, factory);
        }

        /// <summary>
        /// Loads the whole document into memory, takes the first DecisionGraph element at any depth
        /// and fills a new DecisionGraph from it. The reader stays open, and the caller is
        /// responsible for closing it.
        /// </summary>
        private static IGraph DeserializeDecisionGraphData(XmlReader reader, AbstractGraphFactory factory, CatalogItem deviceFamilyLayer)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (null == deviceFamilyLayer)
            {
                throw new ArgumentNullException("deviceFamilyLayer");
            }
            var root = XElement.Load(reader);
            // When the file has no DecisionGraph element, FirstOrDefault returns null and
            // DeserializeDecisionGraph rejects it with ArgumentNullException("element"). When
            // there are several, only the first in document order is used.
            var element = root.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.Attributes.ElementName).FirstOrDefault();

            var graph = new DecisionGraph();
            DeserializeDecisionGraph(element, graph, factory, deviceFamilyLayer);
            return graph;
        }

        /// <summary>
        /// DeviceFamily counterpart of the method above; it follows the same steps and returns a
        /// new DecisionGraph.
        /// </summary>
        private static IGraph DeserializeDecisionGraphData(XmlReader reader, AbstractGraphFactory factory, DeviceFamily deviceFamily)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (null == deviceFamily)
            {
                throw new ArgumentNullException("deviceFamily");
            }
            var root = XElement.Load(reader);
            var element = root.Descendants(DesicionGraph.Elements.DeviceFamily.Context.DecisionGraph.Attributes.ElementName).FirstOrDefault();

            var graph = new DecisionGraph();
            DeserializeDecisionGraph(element, graph, factory, deviceFamily);
            return graph;
        }

        /// <summary>
        /// Public entry point for catalog-item graphs. It checks url and factory, opens the file,
        /// which throws FileNotFoundException when the file is absent, and closes the reader after
        /// a successful parse. Exceptions pass through unwrapped, unlike in the DeviceFamily
        /// variant.
        /// </summary>
        public static IGraph DeserializeDecisionGraphDataByCatalogItem(string url, AbstractGraphFactory factory, CatalogItem deviceFamilyLayer)
        {
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            var reader = GetXmlReader(url);
            var returnValue = DeserializeDecisionGraphData(reader, factory, deviceFamilyLayer);
            reader.Close();
            return returnValue;
        }

        /// <summary>
        /// Same flow for a DeviceFamily root, except that any failure after the argument checks is
        /// rethrown as a plain Exception whose message names the url, with the cause kept as
        /// InnerException. This covers a missing file and an absent DecisionGraph element. Argument
        /// errors for url and factory are thrown before the try block and stay unwrapped.
        /// </summary>
        public static IGraph DeserializeDecisionGraphDataByDeviceFamily(string url, AbstractGraphFactory factory, DeviceFamily deviceFamily)
        {
            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            try
            {
                var reader = GetXmlReader(url);
                var returnValue = DeserializeDecisionGraphData(reader, factory, deviceFamily);
                reader.Close();
                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Load decision graph content failed. (File-URL:{0})", url), e);
            }
        }

        /// <summary>
        /// Yields the Id of every Feature element inside a Context whose Type attribute equals
        /// "FeatureCompare"; Features without an Id are skipped. Because it is an iterator, it runs
        /// only when the result is enumerated, and it then reads the tree already loaded into root.
        /// </summary>
        private static IEnumerable<string> DeserializeDeviceFeatures(XElement root)
        {
            var comapareFeatures = root.Descendants(DeviceProperties.Elements.DeviceType.Context.Attributes.ElementName)
                .Where(n =>
                {
                    var xAttribute = n.Attribute(DeviceProperties.Elements.DeviceType.Context.Attributes.Type);
                    return xAttribute != null && xAttribute.Value == DeviceProperties.Elements.DeviceType.Context.FeatureCompare.ElementName;
                })
                .Descendants(DeviceProperties.Elements.DeviceType.Context.FeatureCompare.Attributes.ElementName);
            foreach (var featureNode in comapareFeatures)
            {
                var idAttribute = featureNode.Attribute(DeviceProperties.Elements.DeviceType.Context.FeatureCompare.Attributes.Id);
                if (idAttribute != null)
                    yield return idAttribute.Value;
            }
        }

        /// <summary>
        /// Turns the Contexts whose Type equals moduleType, such as DeviceProperties, Limits or
        /// ArticleProperties, into property-grid items, one per Category under a Group that has a
        /// SelectionTypeId. Groups supply Topic and Expand. Each Category supplies its id,
        /// description, control type, default value and enabled flag, plus type-specific data
        /// chosen by its CategoryType. Items come out in document order, group by group.
        /// </summary>
        private static List<PropertyGridItem> DeserializeDeviceSettingsNodes(XElement xmlElement, string moduleType)
        {
            var returnValue = new List<PropertyGridItem>();
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }
            // Several Contexts may match moduleType. Their groups are processed in document order
            // as one combined sequence.
            var root = xmlElement.Descendants(DeviceProperties.Elements.DeviceType.Context.Attributes.ElementName)
                .Where(n =>
                {
                    var xAttribute = n.Attribute(DeviceProperties.Elements.DeviceType.Context.Attributes.Type);
                    return xAttribute != null && xAttribute.Value == moduleType;
                });

            // These locals are declared once for the whole parse. The category loop resets the
            // per-category values at the start of each Category.
            string groupKey = null;
            string categoryKey = null;
            string categoryDescription = null;
            string elementKey = null;
            string elementValue = null;
            string defaultValue = null;
            string castType = null;
            string minValue = null;
            string maxValue = null;
            string stepSize = null;
            string decimalPlace = null;
            List<Tuple<string, string>> hyperLinks = new List<Tuple<string, string>>();
            bool enabled = false;
            bool expand = false;

            Dictionary<string, object> allElements = new Dictionary<string, object>();

            // Descendants also matches nested Group elements; each Category is visited only through
            // its nearest Group.
            foreach (var group in root.Descendants(DeviceProperties.Elements.DeviceType.Context.Group.Attributes.ElementName))
            {
                if (group.Name != DeviceProperties.Elements.DeviceType.Context.Group.Attributes.ElementName) continue;
                var groupElementTypeAttribute = group.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Attributes.SelectionTypeId);
                if (groupElementTypeAttribute != null)
                {
                    groupKey = groupElementTypeAttribute.Value;
                }

                var expandAttribute = group.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Attributes.Expand);
                if (expandAttribute != null)
                {
                    // Convert.ToBoolean accepts True or False in any case and throws
                    // FormatException on any other text, which aborts the parse.
                    expand = Convert.ToBoolean(expandAttribute.Value);
                }

                // For example, if Group A contains Group B and B contains Category C, Descendants
                // of A finds C, but C's first Group ancestor is B. C is therefore produced only
                // while B is the current group, under B's key.
                foreach (var xmlSelectionCategoryNode in group.Descendants(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.ElementName).Where(category => category.Ancestors(DeviceProperties.Elements.DeviceType.Context.Group.Attributes.ElementName).First() == group))
                {
                    // Each item gets a fresh hyperlink list because the previous item keeps a
                    // reference to its own list.
                    hyperLinks = new List<Tuple<string, string>>();
                    categoryKey = null;
                    categoryDescription = null;
                    castType = null;
                    defaultValue = null;
                    enabled = false;
                    minValue = null;
                    maxValue = null;
                    stepSize = null;
                    decimalPlace = null;
                    var categoryElementTypeAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.SelectionTypeId);
                    if (categoryElementTypeAttribute != null)
                    {
                        categoryKey = categoryElementTypeAttribute.Value;
                    }

                    var categoryTextAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.Description);
                    if (categoryTextAttribute != null)
                    {
                        categoryDescription = categoryTextAttribute.Value;
                    }

                    var categoryValueAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.CategoryType);
                    if (categoryValueAttribute != null)
                    {
                        castType = categoryValueAttribute.Value;
                    }

                    var defaultValueAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.DefaultValue);
                    if (defaultValueAttribute != null)
                    {
                        defaultValue = defaultValueAttribute.Value;
                    }

                    var enabledAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.Enabled);
                    if (enabledAttribute != null)
                    {
                        // Boolean.Parse throws FormatException for anything other than true or
                        // false in any case, which stops the whole parse.
                        enabled = Boolean.Parse(enabledAttribute.Value);
                    }

                    // CategoryType decides which extra data is read. Other types, and a missing
                    // CategoryType, use only the common fields read above.
                    switch (castType)
                    {
                        case "ListBox":
                        case "ComboBox":

                            // A new dictionary for each list Category, because the previous item
                            // still holds the old one as its PossibleValues.
                            allElements = new Dictionary<string, object>();
                            // Element entries at any depth below the Category become the key and
                            // value pairs that the grid offers as PossibleValues.
                            foreach (var element in xmlSelectionCategoryNode.Descendants(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.ElementName))
                            {
                                elementKey = null;
                                var elementElementTypeAttribute = element.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.SelectionTypeId);
                                if (elementElementTypeAttribute != null)
                                {
                                    elementKey = elementElementTypeAttribute.Value;
                                }

                                var elementValueTypeAttribute = element.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.Value);
                                if (elementValueTypeAttribute != null)
                                {
                                    elementValue = elementValueTypeAttribute.Value;
                                }
                                // Dictionary.Add throws ArgumentException when two Elements share
                                // a SelectionTypeId; an Element without one is skipped.
                                if (elementKey != null)
                                    allElements.Add(elementKey, elementValue);
                            }

                            break;

                        case "NumericUpDown":
                            if (categoryElementTypeAttribute != null)
                            {
                                categoryKey = categoryElementTypeAttribute.Value;
                            }

                            // Limits are kept as raw attribute text. Later, CreatePropertyGridItem
                            // turns a missing DecimalPlace into "0", while a missing Min, Max or
                            // StepSize stays null.
                            var minAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.Min);
                            if (minAttribute != null)
                            {
                                minValue = minAttribute.Value;
                            }

                            var maxAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.Max);
                            if (maxAttribute != null)
                            {
                                maxValue = maxAttribute.Value;
                            }

                            var stepSizeAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.StepSize);
                            if (stepSizeAttribute != null)
                            {
                                stepSize = stepSizeAttribute.Value;
                            }

                            var decimalPlaceAttribute = xmlSelectionCategoryNode.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Attributes.DecimalPlace);
                            if (decimalPlaceAttribute != null)
                            {
                                decimalPlace = decimalPlaceAttribute.Value;
                            }

                            break;

                        case "TextWithHyperLink":

                            if (categoryElementTypeAttribute != null)
                            {
                                categoryKey = categoryElementTypeAttribute.Value;
                            }

                            // Each Hyperlink element found at any depth below the Category is
                            // expected to carry Index, UriTextId and UriId.
                            var hyperLinkElements = xmlSelectionCategoryNode.Descendants(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Names.Hyperlink);

                            List<Tuple<string, string, string>> hyperLinkList = new List<Tuple<string, string, string>>();

                            foreach (var hyperLinkElement in hyperLinkElements)
                            {
                                var index = hyperLinkElement.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.Index).Value;
                                var uriTextId = hyperLinkElement.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.UriTextId).Value;
                                var uriId = hyperLinkElement.Attribute(DeviceProperties.Elements.DeviceType.Context.Group.Category.Element.Attributes.UriId).Value;

                                // An entry where any of the three values is empty is left out of
                                // the list.
                                if (!string.IsNullOrEmpty(index) && !string.IsNullOrEmpty(uriTextId) && !string.IsNullOrEmpty(uriId))
                                {
                                    hyperLinkList.Add(new Tuple<string, string, string>(index, uriTextId, uriId));
                                }
                            }

                            // Sorts by Index as a string, not as a number, so Index values "1",
                            // "2" and "10" come out in the order "1", "10", "2".
                            var sortedhyperLink =
                                from linkItem in hyperLinkList
                                orderby linkItem.Item1
                                select linkItem;

                            // Keeps only the (UriTextId, UriId) pairs in that sorted order. For
                            // example, entries with Index 2 (t2, u2) and Index 1 (t1, u1) give the
                            // list [(t1, u1), (t2, u2)].
                            hyperLinks.AddRange(sortedhyperLink.Select(sortedhyperLinkElement => new Tuple<string, string>(sortedhyperLinkElement.Item2, sortedhyperLinkElement.Item3)));

                            // A TextWithHyperLink Category with no complete Hyperlink aborts the
                            // whole parse with ArgumentNullException.
                            if (!hyperLinks.Any())
                            {
                                throw new ArgumentNullException("xmlElement");
                            }

                            break;
                    }

                    // An item is added only once a group id is known. The remaining arguments are
                    // validated in CreatePropertyGridItem, where a missing mandatory value throws.
                    if (groupKey != null) returnValue.Add(CreatePropertyGridItem(groupKey, categoryKey, categoryDescription, allElements, castType, defaultValue, enabled, minValue, maxValue, stepSize, decimalPlace, hyperLinks, expand));
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Opens the file at url, parses the Contexts whose Type equals moduleType and closes the
        /// reader. A missing file throws FileNotFoundException from GetXmlReader before any parsing
        /// starts.
        /// </summary>
        public static IList<PropertyGridItem> DeserializeModulePropertiesData(string url, DeviceType deviceType, string moduleType)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            if (null == deviceType)
            {
                throw new ArgumentNullException("deviceType");
            }
            if (null == moduleType)
            {
                throw new ArgumentNullException("moduleType");
            }

            var reader = GetXmlReader(url);
            var data = DeserializeModulePropertiesData(reader, deviceType, moduleType);
            reader.Close();

            return data;
        }

        /// <summary>
        /// Loads the whole document into memory before parsing, so the caller can close the reader
        /// as soon as this method returns.
        /// </summary>
        private static List<PropertyGridItem> DeserializeModulePropertiesData(XmlTextReader reader, DeviceType deviceType, string moduleType)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (null == deviceType)
            {
                throw new ArgumentNullException("deviceType");
            }
            return DeserializeDeviceSettingsNodes(XElement.Load(reader), moduleType);
        }

        /// <summary>
        /// Reads the device-type file twice: once for the ArticleProperties property-grid items and
        /// once for their Conditions. It then pairs each item with the conditions whose
        /// SelectionGroup equals the item's Topic and whose SelectionCategory equals its
        /// SettingName. Each dictionary value is a deferred Where over the condition list, so the
        /// filtering happens when the value is enumerated.
        /// </summary>
        public Dictionary<PropertyGridItem, IEnumerable<Condition>> GetArticleProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            var results = new Dictionary<PropertyGridItem, IEnumerable<Condition>>();
            var path = GetXmlFilePathByDeviceType(deviceType.DeviceFamily.Name, deviceType.Name);

            var props = DeserializeModulePropertiesData(path, deviceType, "ArticleProperties");
            var conds = GetArticlePropertiesConditions(path, deviceType, "ArticleProperties");

            foreach (var propertyGridItem in props)
            {
                var item = propertyGridItem;
                // For example, an item with Topic "G1" and SettingName "C2" receives only the
                // conditions built from Group G1 and Category C2.
                var collection = conds.Where(n => item != null && (n.SelectionGroup == item.Topic && n.SelectionCategory == item.SettingName));
                results.Add(propertyGridItem, collection);
            }

            return results;
        }

        /// <summary>
        /// Walks the Group, Category and Condition elements inside the Contexts whose Type equals
        /// moduleType. It creates one Condition from the group id, the category id and the
        /// condition's Key, Value and Type, and adds it only while the condition type is non-null.
        /// The reader is opened here and closed at the end, after the whole tree has been loaded.
        /// </summary>
        private static IList<Condition> GetArticlePropertiesConditions(string xmlPath, DeviceType deviceType, string moduleType)
        {
            var returnValue = new List<Condition>();
            if (xmlPath == null)
            {
                throw new ArgumentNullException("xmlPath");
            }
            if (null == deviceType)
            {
                throw new ArgumentNullException("deviceType");
            }
            string groupId = null;
            string categoryId = null;
            string conditionKey = null;
            string conditionValue = null;
            string conditionType = null;
            var reader = GetXmlReader(xmlPath);
            var xmlElement = XElement.Load(reader);
            if (xmlElement == null)
            {
                throw new ArgumentNullException("xmlElement");
            }
            // Selects the Context elements whose Type equals moduleType; GetArticleProperties
            // passes "ArticleProperties".
            var root = xmlElement.Descendants(ArticleProperties.Elements.DeviceType.Context.Attributes.ElementName).Where(n =>
                                                                                                {
                                                                                                    var topAttribute = n.Attribute(ArticleProperties.Elements.DeviceType.Context.Attributes.Type);
                                                                                                    return topAttribute != null && topAttribute.Value == moduleType;
                                                                                                });

            foreach (var group in root.Descendants(ArticleProperties.Elements.DeviceType.Context.Group.Attributes.ElementName))
            {
                if (group.Name != ArticleProperties.Elements.DeviceType.Context.Group.Attributes.ElementName) continue;
                var groupElementTypeAttribute = group.Attribute(ArticleProperties.Elements.DeviceType.Context.Group.Attributes.SelectionTypeId);
                if (groupElementTypeAttribute != null)
                {
                    groupId = groupElementTypeAttribute.Value;
                }

                // Unlike DeserializeDeviceSettingsNodes, this loop applies no nearest-Group
                // filter, so Descendants also returns the Categories of nested Groups.
                foreach (var xmlSelectionCategoryNode in group.Descendants(ArticleProperties.Elements.DeviceType.Context.Group.Category.Attributes.ElementName))
                {
                    var categoryElementTypeAttribute = xmlSelectionCategoryNode.Attribute(ArticleProperties.Elements.DeviceType.Context.Group.Category.Attributes.SelectionTypeId);
                    if (categoryElementTypeAttribute != null)
                    {
                        categoryId = categoryElementTypeAttribute.Value;
                    }

                    // Condition elements are searched at any depth below the Category, so the
                    // parser does not require them to sit directly inside a Conditions wrapper.
                    foreach (var condition in xmlSelectionCategoryNode.Descendants(ArticleProperties.Elements.DeviceType.Context.Group.Category.Conditions.Condition.Attributes.ElementName))
                    {
                        var elementKeyAttribute = condition.Attribute(ArticleProperties.Elements.DeviceType.Context.Group.Category.Conditions.Condition.Attributes.Key);
                        if (elementKeyAttribute != null)
                        {
                            conditionKey = elementKeyAttribute.Value;
                        }

                        var elementValueAttribute = condition.Attribute(ArticleProperties.Elements.DeviceType.Context.Group.Category.Conditions.Condition.Attributes.Value);
                        if (elementValueAttribute != null)
                        {
                            conditionValue = elementValueAttribute.Value;
                        }

                        var conditionTypeAtribute = condition.Attribute(ArticleProperties.Elements.DeviceType.Context.Group.Category.Conditions.Condition.Attributes.Type);
                        if (conditionTypeAtribute != null)
                        {
                            conditionType = conditionTypeAtribute.Value;
                        }

                        if (conditionType != null)
                        {
                            returnValue.Add(new Condition(groupId, categoryId, conditionKey, conditionValue, conditionType));
                        }
                    }
                }
            }
            reader.Close();
            return returnValue;
        }

        /// <summary>
        /// Reads the compare keys from the family file, GetLocation() followed by
        /// family\family.xml. A null or empty name throws before any file access.
        /// </summary>
        public IEnumerable<string> GetCompareProperties(string deviceFamily)
        {
            if (string.IsNullOrEmpty(deviceFamily))
            {
                throw new ArgumentNullException("deviceFamily");
            }
            return DeserializComparePropertiesData(GetXmlFilePathByDeviceFamily(deviceFamily));
        }

        /// <summary>
        /// Builds the family decision graph from the family file with a new DecisionGraphFactory.
        /// Any load error arrives wrapped in an Exception that names the file url.
        /// </summary>
        public DecisionGraph GetDecisionGraph(DeviceFamily deviceFamily)
        {
            return DeserializeDecisionGraphDataByDeviceFamily(GetXmlFilePathByDeviceFamily(deviceFamily.Name), new DecisionGraphFactory(), deviceFamily) as DecisionGraph;
        }

        /// <summary>
        /// Builds the graph from the file named by the catalog item's DataSource property, rooted
        /// at that catalog item.
        /// </summary>
        public DecisionGraph GetDecisionGraph(CatalogItem deviceFamilyLayer)
        {
            return DeserializeDecisionGraphDataByCatalogItem(GetXmlFilePathByCatalogItem(deviceFamilyLayer), new DecisionGraphFactory(), deviceFamilyLayer) as DecisionGraph;
        }

        /// <summary>
        /// Forwards to the string overload, using the name of the type's family and the type's own
        /// name.
        /// </summary>
        [Obsolete("GetDeviceFeatures(string,string) verwenden")]
        public IEnumerable<string> GetDeviceFeatures(DeviceType deviceType)
        {
            if (null == deviceType)
            {
                throw new ArgumentNullException("deviceType");
            }
            return GetDeviceFeatures(deviceType.DeviceFamily.Name, deviceType.Name);
        }

        /// <summary>
        /// Resolves the device-type file and returns its FeatureCompare ids. The reader is disposed
        /// before the caller enumerates the result. This still works because XElement.Load has
        /// already read the whole document into root.
        /// </summary>
        public IEnumerable<string> GetDeviceFeatures(string familyName, string deviceTypeName)
        {
            if (deviceTypeName == null)
            {
                throw new ArgumentNullException("deviceTypeName");
            }
            if (familyName == null)
            {
                throw new ArgumentNullException("familyName");
            }
            string path = GetXmlFilePathByDeviceType(familyName, deviceTypeName);
            using (XmlTextReader reader = GetXmlReader(path))
            {
                var root = XElement.Load(reader);
                return DeserializeDeviceFeatures(root);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the device-type file does not exist. GetLimits and
        /// GetArticleProperties throw FileNotFoundException in that case instead.
        /// </summary>
        public IList<PropertyGridItem> GetDeviceProperties(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            string path = GetXmlFilePathByDeviceType(deviceFamily.Name, deviceType.Name);
            if (System.IO.File.Exists(path))
                return DeserializeModulePropertiesData(path, deviceType, DeviceProperties.Elements.DeviceType.Context.Attributes.DeviceProperties);
            return null;
        }

        /// <summary>
        /// Reads the decision graph from the device-type file but roots it at the DeviceFamily
        /// node, so the device-type groups hang directly under the family node. A ShowArticles
        /// attribute in that file is written onto that same family node.
        /// </summary>
        public DecisionGraph GetExtendDecisionGraphForDeviceType(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            return DeserializeDecisionGraphDataByDeviceFamily(GetXmlFilePathByDeviceType(deviceFamily.Name, deviceType.Name), new DecisionGraphFactory(), deviceFamily) as DecisionGraph;
        }

        /// <summary>
        /// Delegates to XmlHwConfigHelper; no parsing in this class is involved.
        /// </summary>
        public List<PropertyGridItem> GetHwConfigInformations(DeviceType deviceType)
        {
            return XmlHwConfigHelper.GetHwConfigInformations(deviceType);
        }

        /// <summary>
        /// Parses the Context with Type "Limits" from the device-type file using the
        /// DeviceProperties element names. Limits groups and categories therefore follow the same
        /// rules as device properties, including the mandatory Category attributes.
        /// </summary>
        public IEnumerable<PropertyGridItem> GetLimits(DeviceFamily deviceFamily, DeviceType deviceType)
        {
            string path = GetXmlFilePathByDeviceType(deviceFamily.Name, deviceType.Name);
            return DeserializeModulePropertiesData(path, deviceType, Limits.Elements.DeviceType.Context.Attributes.Limits);
        }

        /// <summary>
        /// Loads the whole radio licence file into memory. When the file is absent, it throws a
        /// plain Exception whose message names only the relative path.
        /// </summary>
        public XElement GetRadioLicenceXml()
        {
            var xmlPath = Path.Combine(GetLocation(), IwlanRadioLicenceXml);
            if (!System.IO.File.Exists(xmlPath))
                throw new Exception(string.Format("The file '{0}' could not be found.", IwlanRadioLicenceXml));

            return XElement.Load(xmlPath);
        }

        /// <summary>
        /// Built by plain string concatenation, with no separator inserted. DataFolderPath and
        /// every relative path appended later must therefore supply their own backslashes.
        /// </summary>
        private static string GetLocation()
        {
            return AppDomain.CurrentDomain.BaseDirectory + ConfigurationHelper.DataFolderPath;
        }

        /// <summary>
        /// Returns the tak attribute of each direct child, in document order. ToList fixes the
        /// values at call time.
        /// </summary>
        private static IEnumerable<string> GetNumericRangeItems(XElement characteristic)
        {
            return characteristic.Elements()
                .Select(x => x.Attribute("tak")).Select(tak => tak.Value).ToList();
        }

        /// <summary>
        /// Returns one Remark object for each direct remark child. Every one of them gets the
        /// parent's indention and no synonym. TakeWhile stops at the first remark without tak, so
        /// any remarks after it are not returned. A null container gives an empty list.
        /// </summary>
        private static IEnumerable<TechnicalStructureObject> GetTechnicalRemarks(XContainer xElement, string parentIndention)
        {
            if (xElement == null)
            {
                return new List<TechnicalStructureObject>();
            }

            return xElement.Elements()
                .Where(characteristic => characteristic.Name.LocalName == "remark")
                .Select(characteristic => characteristic.Attribute("tak"))
                .TakeWhile(takAttribute => takAttribute != null).Select(takAttribute => new TechnicalStructureObject(takAttribute.Value, "Remark", parentIndention, null)).ToList();
        }

        /// <summary>
        /// Finds the first top-level element of the technical compare scheme whose ExternalId
        /// equals externalId, compared case-sensitively, and turns its children into a tree. No
        /// match gives an empty list, while a missing scheme file throws.
        /// </summary>
        public IEnumerable<TechnicalStructureObject> GetTechnicalStructure(string externalId)
        {
            if (string.IsNullOrEmpty(externalId))
            {
                throw new ArgumentNullException("externalId");
            }

            string consoleTreeXmlPath = GetLocation() + TechnicalStructurXml;
            if (!System.IO.File.Exists(consoleTreeXmlPath))
            {
                throw new Exception(string.Format("The file '{0}' could not be found.", TechnicalStructurXml));
            }

            // Only direct children of the root element are searched, and elements without an
            // ExternalId are ignored.
            var xDeviceTypeElement = XElement.Load(consoleTreeXmlPath).Elements()
                .Select(element => new { element, attribute = element.Attribute("ExternalId") })
                .Where(a => a.attribute != null)
                .Where(a => a.attribute.Value == externalId)
                .Select(a => a.element).FirstOrDefault();
            if (xDeviceTypeElement == null)
            {
                return new List<TechnicalStructureObject>();
            }
            return GetTechnicalStructure(xDeviceTypeElement);
        }

        /// <summary>
        /// Looks up C elements at any depth whose Name equals countryName exactly, letter case
        /// included, and returns the Id of the first Iso child among them. An unknown name throws a
        /// plain Exception that names the country.
        /// </summary>
        public string GetCountryIsoCode(string countryName)
        {
            string consoleTreeXmlPath = GetLocation() + CountryIsoCodeXml;
            if (!System.IO.File.Exists(consoleTreeXmlPath))
            {
                throw new Exception(string.Format("The file '{0}' could not be found.", CountryIsoCodeXml));
            }

            // The query is deferred, so it runs once for Any and again for the Iso lookup below.
            var countryElements = XElement.Load(consoleTreeXmlPath).Descendants("C").Where(a => a.Attribute("Name").Value.Equals(countryName));
            if (!countryElements.Any())
            {
                throw new Exception(string.Format("The country '{0}' could not be found.", countryName));
            }

            // Elements("Iso") spans all matching C elements, so when a name occurs twice, the
            // first Iso element in document order wins.
            return countryElements.Elements("Iso").First().Attribute("Id").Value;
        }

        /// <summary>
        /// Converts the direct children into TechnicalStructureObjects. It recurses into each
        /// non-NumericRange child for its SubStructure and collects that child's remark children as
        /// Remarks. Processing of the sibling list stops, rather than skipping ahead, at the first
        /// child that lacks tak, lacks a type (remark elements excepted) or, outside NumericRange,
        /// lacks indention. Children before that point are kept: for children A, B without tak, and
        /// C, only A is returned.
        /// </summary>
        private static IEnumerable<TechnicalStructureObject> GetTechnicalStructure(XContainer xElement)
        {
            var returnValue = new List<TechnicalStructureObject>();

            foreach (var characteristic in xElement.Elements())
            {
                // tak is required for every kind of characteristic, NumericRange and remark
                // included.
                var pmdAttribute = characteristic.Attribute("tak");

                //If the characteristic doesn´t have a PMD-Assignment we stop processing the current "Zweig des Baums".
                if (pmdAttribute == null) break;

                var typeAttribute = characteristic.Attribute("type");
                // A remark element without a type attribute is treated as type Remark, so it
                // passes the type check below.
                if (typeAttribute == null && characteristic.Name.LocalName == "remark")
                {
                    typeAttribute = new XAttribute("type", TechnicalStructureObject.TechnicalStructureTypes.Remark);
                }

                // Any non-remark element without a type ends the sibling list here.
                if (typeAttribute == null) break;

                TechnicalStructureObject technicalStructureObject;
                var indentionAttribut = characteristic.Attribute("indention");
                // A missing synonym becomes an empty string rather than null.
                var synonymAttribute = characteristic.Attribute("synonym") ?? new XAttribute("synonym", string.Empty);

                // A NumericRange node holds a flat list of its children's tak values instead of a
                // SubStructure or Remarks.
                if (typeAttribute.Value == "NumericRange")
                {
                    technicalStructureObject = new TechnicalStructureObject(pmdAttribute.Value, typeAttribute.Value, indentionAttribut.Value, synonymAttribute.Value)
                    {
                        NumericRangeItems = GetNumericRangeItems(characteristic).ToList()
                    };
                    returnValue.Add(technicalStructureObject);
                }
                else
                {
                    // A non-NumericRange node needs indention, because the same value is also
                    // passed to its remarks as parentIndention.
                    if (indentionAttribut == null) break;
                    // Recursion depth follows the XML nesting, and each level applies the same
                    // stop rules to its own children.
                    technicalStructureObject = new TechnicalStructureObject(pmdAttribute.Value, typeAttribute.Value, indentionAttribut.Value, synonymAttribute.Value)
                    {
                        SubStructure = GetTechnicalStructure(characteristic).ToList(),
                        Remarks = GetTechnicalRemarks(characteristic, indentionAttribut.Value).ToList()
                    };
                    returnValue.Add(technicalStructureObject);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Resolves the file through the IProductService obtained from ServiceLocator. The catalog
        /// item's DataSource property, taken as text, is appended to GetLocation(). A null item or
        /// an empty Id throws ArgumentNullException.
        /// </summary>
        static public string GetXmlFilePathByCatalogItem(CatalogItem deviceFamilyLayer)
        {
            if (string.IsNullOrEmpty(deviceFamilyLayer?.Id))
            {
                throw new ArgumentNullException("deviceFamilyLayer");
            }

            string path = ServiceLocator.Current.GetInstance<IProductService>().GetPropertyValueById(deviceFamilyLayer.Id, "DataSource").AsString();

            string location = GetLocation();
            return location + path;
        }

        /// <summary>
        /// A family file lives in a folder of the same name. For example, family "Pumps" gives
        /// GetLocation() followed by "Pumps\Pumps.xml".
        /// </summary>
        public static string GetXmlFilePathByDeviceFamily(string deviceFamily)
        {
            if (String.IsNullOrEmpty(deviceFamily))
            {
                throw new ArgumentNullException("deviceFamily");
            }
            string location = GetLocation();
            return location + deviceFamily + "\\" + deviceFamily + XmlFileExtension;
        }

        /// <summary>
        /// Forwards to the string overload with the name of the type's family and the type's own
        /// name.
        /// </summary>
        [Obsolete("GetXmlFilePathByDeviceType(string,string) verwenden und deviceTypeName sowie deviceFamily direkt übergeben")]
        static public string GetXmlFilePathByDeviceType(DeviceType deviceType)
        {
            return GetXmlFilePathByDeviceType(deviceType.DeviceFamily.Name, deviceType.Name);
        }
        /// <summary>
        /// Device-type files sit in their family's folder. For example, family "Pumps" and type
        /// "P100" give GetLocation() followed by "Pumps\P100.xml". Neither argument is checked, and
        /// string concatenation turns a null part into nothing.
        /// </summary>
        static public string GetXmlFilePathByDeviceType(string deviceFamily, string deviceTypeName)
        {
            string location = GetLocation();
            return location + deviceFamily + "\\" + deviceTypeName + XmlFileExtension;
        }

        /// <summary>
        /// Checks that the file exists, throwing FileNotFoundException with the path as its
        /// message. It then returns an open XmlTextReader whose XmlResolver is null, so external
        /// DTDs and entities are not resolved. The caller owns the reader and must close or dispose
        /// it.
        /// </summary>
        public static XmlTextReader GetXmlReader(string url)
        {
            if (!System.IO.File.Exists(url))
                throw new FileNotFoundException(url);

            var xmlTextReader = new XmlTextReader(url);
            xmlTextReader.XmlResolver = null;
            return xmlTextReader;
        }

        #endregion

        #region Nested type: ArticleProperties

        /// <summary>
        /// Element and attribute names for the ArticleProperties context.
        /// GetArticlePropertiesConditions reads Group, Category and Condition elements through
        /// these names.
        /// </summary>
        public struct ArticleProperties
        {
            public struct Elements
            {
                public struct DeviceType
                {
                    public struct Attributes
                    {
                        public const string ElementName = "DeviceType";
                        public const string Type = "Type";
                    }

                    public struct Context
                    {
                        public struct Attributes
                        {
                            public const string ElementName = "Context";
                            public const string Type = "Type";
                            public const string ArticleProperties = "ArticleProperties";
                        }

                        public struct Group
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "Group";
                                public const string TempText = "TempText";
                                public const string SelectionTypeId = "SelectionTypeId";
                            }

                            public struct Category
                            {
                                public struct Attributes
                                {
                                    public const string ElementName = "Category";
                                    public const string Description = "Description";
                                    public const string TempText = "TempText";
                                    public const string SelectionTypeId = "SelectionTypeId";
                                    public const string CategoryType = "CategoryType";
                                    public const string DefaultValue = "DefaultValue";
                                    public const string Enabled = "Enabled";
                                }

                                public struct Conditions
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "Conditions";
                                    }
                                    
                                    /// <summary>
                                    /// Condition elements carry Key, Type and Value. The parser
                                    /// builds a Condition only once it holds a Type.
                                    /// </summary>
                                    public struct Condition
                                    {
                                        public struct Attributes
                                        {
                                            public const string ElementName = "Condition";
                                            public const string Key = "Key";
                                            public const string Type = "Type";
                                            public const string Value = "Value";
                                        }
                                    }
                                }

                                public struct Element
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "Element";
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
        }
        #endregion

        #region Nested type: DesicionGraph

        /// <summary>
        /// Names used in decision-graph files. The nesting of the structs follows the element path
        /// the graph builder walks: DecisionGraph, then SelectionGroup, then SelectionCategory,
        /// then SelectionOption.
        /// </summary>
        public struct DesicionGraph
        {
            public struct Attributes
            {
                public const string DecisionGraph = "DecisionGraph";
                /// <summary>
                /// Attribute of the DecisionGraph element that is copied onto the graph's root
                /// node.
                /// </summary>
                public const string ShowArticles = "ShowArticles";
            }

            public struct Elements
            {
                public struct DeviceFamily
                {
                    public struct Attributes
                    {
                        public const string ElementName = "DeviceFamily";
                        public const string Type = "Type";
                        public const string SelectionTypeId = "SelectionTypeId";
                    }

                    public struct Context
                    {
                        /// <summary>
                        /// Comparer and Property elements supply the compare keys returned by
                        /// GetCompareProperties.
                        /// </summary>
                        public struct Comparer
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "Comparer";
                            }

                            public struct Property
                            {
                                public struct Attributes
                                {
                                    public const string ElementName = "Property";
                                    public const string PropertyKey = "PropertyKey";
                                }
                            }
                        }

                        public struct DecisionGraph
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "DecisionGraph";
                            }

                            public struct SelectionGroup
                            {
                                public struct Attributes
                                {
                                    public const string ElementName = "SelectionGroup";
                                    public const string SelectionTypeId = "SelectionTypeId";
                                    public const string TempText = "TempText";
                                    public const string SelectionGroupType = "SelectionGroupType";
                                    public const string Type = "Type";
                                }

                                public struct SelectionCategory
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "SelectionCategory";
                                        public const string SelectionTypeId = "SelectionTypeId";
                                        public const string TableColumn = "TableColumn";
                                        public const string SelectionCategoryType = "CategoryType";
                                        public const string TempText = "TempText";
                                        public const string OptionType = "OptionType";
                                        public const string Cloneable = "Cloneable";
                                        public const string Type = "Type";
                                    }

                                    public struct SelectionOption
                                    {
                                        public struct Attributes
                                        {
                                            public const string ElementName = "SelectionOption";
                                            public const string SelectionTypeId = "SelectionTypeId";
                                            public const string SelectionOptionType = "SelectionOptionType";
                                            public const string TableColumn = "TableColumn";
                                            public const string TempText = "TempText";
                                            public const string TableValue = "TableValue";
                                            public const string ValueCondition = "ValueCondition";
                                            public const string Min = "Min";
                                            public const string Max = "Max";
                                            public const string StepSize = "StepSize";
                                            public const string DecimalPlace = "DecimalPlace";
                                            public const string ValueList = "ValueList";
                                            public const string Value = "Value";
                                            public const string TargetUnit = "TargetUnit";
                                            public const string Type = "Type";
                                        }

                                        /// <summary>
                                        /// Child element of a SelectionOption whose three ids are
                                        /// stored under keys with the prefix
                                        /// "CopySelectionOptionPath.".
                                        /// </summary>
                                        public struct CopySelectionOptionPath
                                        {
                                            public const string ElementName = "CopySelectionOptionPath";
                                            public const string SelectionGroupTypeId = "SelectionGroupTypeId";
                                            public const string SelectionCategoryTypeId = "SelectionCategoryTypeId";
                                            public const string SelectionOptionTypeId = "SelectionOptionTypeId";
                                        }

                                        /// <summary>
                                        /// Child element of a SelectionOption whose EvaluationType
                                        /// and TargetSelectionOptionTypeId are stored under keys
                                        /// with the prefix "SelectionOptionEvalution.".
                                        /// </summary>
                                        public struct SelectionOptionEvalution
                                        {
                                            public const string ElementName = "SelectionOptionEvalution";
                                            public const string EvaluationType = "EvaluationType";
                                            public const string TargetSelectionOptionTypeId = "TargetSelectionOptionTypeId";
                                        }

                                        /// <summary>
                                        /// Entry of a ComboBox option's value list: SelectionTypeId
                                        /// becomes the pair key and Value becomes the pair value.
                                        /// </summary>
                                        public struct SelectionOptionValue
                                        {
                                            public const string ElementName = "SelectionOptionValue";
                                            public const string SelectionTypeId = "SelectionTypeId";
                                            public const string Value = "Value";
                                        }

                                        /// <summary>
                                        /// SelectionOptionType values recognised by
                                        /// CreateSelectionOptionNodes. Any other value falls
                                        /// through to the default option builder.
                                        /// </summary>
                                        public struct Values
                                        {
                                            public const string CheckBox = "CheckBox";
                                            public const string ComboBox = "ComboBox";
                                            public const string Spinner = "Spinner";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Nested type: DeviceProperties

        /// <summary>
        /// Names used by DeserializeDeviceSettingsNodes for every Context type it parses, Limits
        /// and ArticleProperties included, and by DeserializeDeviceFeatures.
        /// </summary>
        public struct DeviceProperties
        {
            public struct Elements
            {
                public struct DeviceType
                {
                    public struct Attributes
                    {
                        public const string ElementName = "DeviceType";
                        public const string Type = "Type";
                    }

                    public struct Context
                    {
                        public struct Attributes
                        {
                            public const string ElementName = "Context";
                            public const string Type = "Type";
                            /// <summary>
                            /// The Context Type value that GetDeviceProperties passes as
                            /// moduleType.
                            /// </summary>
                            public const string DeviceProperties = "DeviceProperties";
                        }

                        /// <summary>
                        /// FeatureCompare is matched as the Type value of a Context, not as an
                        /// element name. Its Feature elements carry the Id that is returned.
                        /// </summary>
                        public struct FeatureCompare
                        {
                            public const string ElementName = "FeatureCompare";

                            public struct Attributes
                            {
                                public const string ElementName = "Feature";
                                public const string Id = "Id";
                            }
                        }

                        public struct Group
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "Group";
                                public const string TempText = "TempText";
                                public const string SelectionTypeId = "SelectionTypeId";
                                /// <summary>
                                /// Group attribute read with Convert.ToBoolean and passed as the
                                /// Expand flag of every item created for that group.
                                /// </summary>
                                public const string Expand = "Expand";
                            }

                            public struct Category
                            {
                                public struct Attributes
                                {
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
                                    public const string DecimalPlace = "DecimalPlace";
                                }

                                public struct Element
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "Element";
                                        public const string TempText = "TempText";
                                        public const string SelectionTypeId = "SelectionTypeId";
                                        public const string Value = "Value";
                                        public const string Index = "Index";
                                        public const string UriTextId = "UriTextId";
                                        public const string UriId = "UriId";
                                    }

                                    /// <summary>
                                    /// Element name searched below a TextWithHyperLink Category;
                                    /// each such element carries Index, UriTextId and UriId.
                                    /// </summary>
                                    public struct Names
                                    {
                                        public const string Hyperlink = "Hyperlink";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Nested type: Limits

        /// <summary>
        /// Supplies only the Context Type value that GetLimits passes. The groups and categories
        /// inside are parsed with the DeviceProperties names, which use the same strings.
        /// </summary>
        public struct Limits
        {
            public struct Elements
            {
                public struct DeviceType
                {
                    public struct Attributes
                    {
                        public const string ElementName = "DeviceType";
                        public const string Type = "Type";
                    }

                    public struct Context
                    {
                        public struct Attributes
                        {
                            public const string ElementName = "Context";
                            public const string Type = "Type";
                            public const string Limits = "Limits";
                        }

                        public struct Group
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "Group";
                                public const string TempText = "TempText";
                                public const string SelectionTypeId = "SelectionTypeId";
                            }

                            public struct Category
                            {
                                public struct Attributes
                                {
                                    public const string ElementName = "Category";
                                    public const string Description = "Description";
                                    public const string TempText = "TempText";
                                    public const string SelectionTypeId = "SelectionTypeId";
                                    public const string CategoryType = "CategoryType";
                                    public const string DefaultValue = "DefaultValue";
                                    public const string Enabled = "Enabled";
                                }

                                public struct Element
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "Element";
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
        }
        #endregion

        #region Nested type: SmartFilters

        /// <summary>
        /// Names for a SmartFilters context, nested in the same way as the other name sets:
        /// SmartFilterGroup, then SmartFilterCategory, then SmartFilterCriterion.
        /// </summary>
        public struct SmartFilters
        {
            public struct Elements
            {
                public struct DeviceType
                {
                    public struct Attributes
                    {
                        public const string ElementName = "DeviceType";
                        public const string Type = "Type";
                    }

                    public struct Context
                    {
                        public struct Attributes
                        {
                            public const string ElementName = "Context";
                            public const string Type = "Type";
                            public const string SmartFilters = "SmartFilters";
                        }

                        public struct SmartFilterGroup
                        {
                            public struct Attributes
                            {
                                public const string ElementName = "SmartFilterGroup";
                                public const string Name = "Name";
                                public const string CatalogPath = "CatalogPath";
                                public const string CatalogPosition = "CatalogPosition";
                                public const string FilterType = "FilterType";
                                public const string CatalogFilterType = "CatalogFilterType";
                                public const string ModuleFilterType = "ModuleFilterType";
                            }

                            public struct SmartFilterCategory
                            {
                                public struct Attributes
                                {
                                    public const string ElementName = "SmartFilterCategory";
                                    public const string PmdTak = "PmdTak";
                                    public const string Description = "Description";
                                    public const string Comment = "Comment";
                                    public const string CategoryVisibility = "CategoryVisibility";
                                    public const string PmdProductGroupId = "PmdProductGroupId";
                                    public const string CategoryType = "CategoryType";
                                    public const string SelectionType = "SelectionType";
                                }

                                public struct SmartFilterCriterion
                                {
                                    public struct Attributes
                                    {
                                        public const string ElementName = "SmartFilterCriterion";
                                        public const string PmdTak = "PmdTak";
                                        public const string PmdType = "PmdType";
                                        public const string Description = "Description";
                                        public const string Comment = "Comment";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
