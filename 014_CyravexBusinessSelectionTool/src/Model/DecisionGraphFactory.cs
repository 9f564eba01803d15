/*
 * Builds the nodes, edges and graphs of a decision graph from named property bags. CreateNode
 * reads a "Type" entry and routes to one static creator per option kind. Each creator pulls its
 * own keys out of the same array and hands them to a typed overload, which checks the arguments
 * and builds the node. A missing key comes back from SingleOrDefault as a default pair with a null
 * Key and null Value, which is how the code tells absent from present. A key that appears twice
 * makes SingleOrDefault throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	public class DecisionGraphFactory : GraphFactory
	{
		#region Methods
		/// <summary>
		/// Only tableValue is checked here; selectionTypeId and tableColumn may be null.
		/// </summary>
		public static BooleanOption CreateBooleanOption(string selectionTypeId, string tableColumn, string tableValue)
		{
			if (tableValue == null) throw new ArgumentNullException("tableValue");
			return new BooleanOption(selectionTypeId, tableColumn, tableValue);
		}

		public static BooleanOption CreateBooleanOption(string selectionTypeId, params KeyValuePair<string, object>[] properties)
		{
			// A null array yields an option with an empty column and value instead of an
			// exception.
			if (properties == null) return CreateBooleanOption(selectionTypeId, "", "");
			var tableColumn = properties.SingleOrDefault(kvp => kvp.Key == "TableColumn");
			var tableValue = properties.SingleOrDefault(kvp => kvp.Key == "TableValue");
			// A missing TableValue key raises FactoryException. A key whose value is not a string
			// becomes null through the cast and then fails the null check in the three-argument
			// overload.
			if (tableValue.Key == null) throw new FactoryException("tableValue is null!");
			return CreateBooleanOption(selectionTypeId, tableColumn.Value as string, tableValue.Value as string);
		}

		public static DeviceFamily CreateDeviceFamily(string familyName)
		{
			// Empty names are rejected as well, though they are reported as ArgumentNullException.
			if (String.IsNullOrEmpty(familyName)) throw new ArgumentNullException("familyName");
			return new DeviceFamily(familyName);
		}

		public static DeviceFamily CreateDeviceFamily(params KeyValuePair<string, object>[] properties)
		{
			var name = properties.SingleOrDefault(kvp => kvp.Key == "Name");
			if (name.Key == null) throw new FactoryException("Name is null!");
			// A non-string Name value casts to null and is rejected by the string overload.
			return CreateDeviceFamily(name.Value as string);
		}

		public override IEdge CreateEdge()
		{
			return new IdentifiableAssociation();
		}

		public override IGraph CreateGraph()
		{
			return new DecisionGraph();
		}

		public override INode CreateNode()
		{
			return new Node();
		}

		public static SelectionCategory CreateSelectionCategory(string selectionTypeId, params KeyValuePair<string, object>[] properties)
		{
			var selectionCategoryType = properties.SingleOrDefault(kvp => kvp.Key == "SelectionCategoryType");
			var tableColumn = properties.SingleOrDefault(kvp => kvp.Key == "TableColumn");
			var cloneable = properties.SingleOrDefault(kvp => kvp.Key == "Cloneable");
			var optionType = properties.SingleOrDefault(kvp => kvp.Key == "OptionType");
			if (selectionCategoryType.Key == null) throw new FactoryException("SelectionCategoryTyp ist null!");
			// Only SelectionCategoryType is required, and the other three keys default to null.
			// The mere presence of a Cloneable key, even with a null value, selects the
			// five-argument constructor.
			return cloneable.Key == null
				? new SelectionCategory(selectionTypeId, selectionCategoryType.Value as string, tableColumn.Value as string, optionType.Value as string)
				: new SelectionCategory(selectionTypeId, selectionCategoryType.Value as string, tableColumn.Value as string, optionType.Value as string, cloneable.Value as string);
		}

		/// <summary>
		/// Unlike the property-bag overload, an empty optionType here picks the three-argument
		/// constructor, so the two paths can build categories differently from the same data.
		/// </summary>
		public static SelectionCategory CreateSelectionCategory(string selectionTypeId, string selectionCategoryType, string tableColumn, string optionType)
		{
			if (string.IsNullOrEmpty(selectionCategoryType)) throw new ArgumentNullException("selectionCategoryType");
			return String.IsNullOrEmpty(optionType)
					? new SelectionCategory(selectionTypeId, selectionCategoryType, tableColumn)
					: new SelectionCategory(selectionTypeId, selectionCategoryType, tableColumn, optionType);
		}

		public static SelectionGroup CreateSelectionGroup(string selectionTypeId, params KeyValuePair<string, object>[] properties)
		{
			if (selectionTypeId == null) throw new ArgumentNullException("selectionTypeId");
			// A missing SelectionGroupType key gives a null group type, which is passed on
			// unchecked.
			var selectionGroupType = properties.SingleOrDefault(kvp => kvp.Key == "SelectionGroupType");
			return CreateSelectionGroup(selectionTypeId, selectionGroupType.Value as string);
		}

		public static SelectionGroup CreateSelectionGroup(string selectionTypeId, string selectionGroupType)
		{
			return new SelectionGroup(selectionTypeId, selectionGroupType);
		}

		public static SearchOption CreateSearchOption(string selectionTypeId)
		{
			if (selectionTypeId == null) throw new ArgumentNullException("selectionTypeId");
			return new SearchOption(selectionTypeId);
		}

		public static SpinnerOption CreateSpinnerOption(string selectionTypeId, string tableColumn, string tableValue, string min, string max, string valueCondition, string stepSize, string decimalPlace)
		{
			if (selectionTypeId == null) throw new ArgumentNullException("selectionTypeId");
			if (tableColumn == null) throw new ArgumentNullException("tableColumn");
			// A null tableValue is tolerated as empty, while min and max are required.
			// valueCondition and stepSize pass through even when null.
			if (tableValue == null) tableValue = String.Empty;
			if (min == null) throw new ArgumentNullException("min");
			if (max == null) throw new ArgumentNullException("max");
			// Convert.ToInt32 turns a null decimalPlace into 0 and throws FormatException for text
			// that is not an integer. For example, "2" gives 2.
			return new SpinnerOption(selectionTypeId, tableColumn, tableValue, min, max, valueCondition, stepSize, Convert.ToInt32(decimalPlace));
		}

		public static SpinnerOption CreateSpinnerOption(string selectionTypeId, params KeyValuePair<string, object>[] properties)
		{
			var tableColumn = properties.SingleOrDefault(kvp => kvp.Key == "TableColumn");
			var tableValue = properties.SingleOrDefault(kvp => kvp.Key == "TableValue");
			var min = properties.SingleOrDefault(kvp => kvp.Key == "Min");
			var max = properties.SingleOrDefault(kvp => kvp.Key == "Max");
			var valueCondition = properties.SingleOrDefault(kvp => kvp.Key == "ValueCondition");
			var stepSize = properties.SingleOrDefault(kvp => kvp.Key == "StepSize");
			var decimalPlace = properties.SingleOrDefault(kvp => kvp.Key == "DecimalPlace");
			// Each missing key arrives as null, so a bag without TableColumn, Min or Max ends in
			// ArgumentNullException from the overload above.
			return CreateSpinnerOption(selectionTypeId, tableColumn.Value as string, tableValue.Value as string, min.Value as string, max.Value as string, valueCondition.Value as string, stepSize.Value as string, decimalPlace.Value as string);
		}

		private static ListOption CreateListOption(string selectionTypeId, params KeyValuePair<string, object>[] properties)
		{
			var tableColumn = properties.SingleOrDefault(kvp => kvp.Key == "TableColumn");
			// Only TableColumn is read from the bag; the table value is always empty.
			return new ListOption(selectionTypeId, tableColumn.Value as string, "");
		}

		public override INode CreateNode(params KeyValuePair<string, object>[] args)
		{
			if (args == null) throw new ArgumentNullException("args");
			var selectionTypeId = args.SingleOrDefault(kvp => kvp.Key == "SelectionTypeId");
			if (selectionTypeId.Key == null) throw new FactoryException("selectionTypeId ist null!");
			// Both SelectionTypeId and Type must be present as keys. Their values are cast to
			// string, so a non-string value becomes null.
			var typeKVP = args.SingleOrDefault(kvp => kvp.Key == "Type");
			if (typeKVP.Key == null) throw new FactoryException("Type ist null!");
			var type = typeKVP.Value as string;
			INode node;
			switch (type)
			{
				case "BooleanOption":
					node = CreateBooleanOption(selectionTypeId.Value as string, args);
					break;

				case "DeviceFamily":
					node = CreateDeviceFamily(args);
					break;

				case "SelectionCategory":
					node = CreateSelectionCategory(selectionTypeId.Value as string, args);
					break;

				case "SelectionGroup":
					node = CreateSelectionGroup(selectionTypeId.Value as string, args);
					break;

				case "SearchOption":
					node = CreateSearchOption(selectionTypeId.Value as string);
					break;

				case "SpinnerOption":
					node = CreateSpinnerOption(selectionTypeId.Value as string, args);
					break;

				case "ListOption":
					node = CreateListOption(selectionTypeId.Value as string, args);
					break;

				default:
					// An unknown or null Type string ends here, with the type name as the message.
					throw new NotImplementedException(type);
			}
			// The complete argument array, including SelectionTypeId and Type, is handed to the
			// new node's Properties, whatever subset the creator consumed.
			node.Properties.Add(args);
			return node;
		}

		public override INode CreateNode(IDictionary<string, object> args)
		{
			// Dictionary keys are unique, so this path cannot hit the duplicate-key exception of
			// SingleOrDefault.
			return CreateNode(args.ToArray());
		}
		#endregion
	}
}
