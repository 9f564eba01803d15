/*
 * Converts the user selections held in a graph to and from pairs of tree id and text.
 * UserSelectionHelper reads them: each non-internal configurator node becomes invariant-culture
 * text, a list gives its count, and an optional value without a value gives an empty string.
 * UserSelectionSetter writes them back. It orders the pairs by tree depth, counted as dots in the
 * id, so that shallower nodes such as list counts are applied before nodes nested below them. It
 * then parses each value, or clears the node when the value is empty. It reports false when a key
 * is unknown or a value cannot be assigned, while still applying the remaining pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class UserSelectionHelper
    {
        #region Public Methods

        public static string GetFormattedUserSelections(IGraph model)
        {
            return UserSelectionPersistenceHelper.GetFormattedUserSelections(GetUserSelections(model));
        }

        public static IEnumerable<KeyValuePair<string, string>> GetUserSelections(IGraph graph)
        {
            foreach (UserSelectionConfiguratorBusinessObject node in graph.Nodes.OfType<UserSelectionConfiguratorBusinessObject>())
            {
                // Internal optional values are skipped, so they are never persisted.
                if (node is UserSelectionConfiguratorOptionalValueBase && ((UserSelectionConfiguratorOptionalValueBase)node).IsInternal)
                    continue;

                // Node types not matched below, such as compositions, produce no pair.
                if (node is UserSelectionConfiguratorList)
                    yield return CreateUserSelectionPair(node, GetCountString(node as UserSelectionConfiguratorList));
                else if (node is UserSelectionConfiguratorOptionalString)
                    yield return CreateUserSelectionPair(node, GetOptionalStringString(node as UserSelectionConfiguratorOptionalString));
                else if (node is UserSelectionConfiguratorOptionalDouble)
                    yield return CreateUserSelectionPair(node, GetOptionalDoubleString(node as UserSelectionConfiguratorOptionalDouble));
                else if (node is UserSelectionConfiguratorOptionalInt)
                    yield return CreateUserSelectionPair(node, GetOptionalIntString(node as UserSelectionConfiguratorOptionalInt));
                else if (node is UserSelectionConfiguratorOptionalBool)
                    yield return CreateUserSelectionPair(node, GetOptionalBoolString(node as UserSelectionConfiguratorOptionalBool));
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static KeyValuePair<string, string> CreateUserSelectionPair(UserSelectionConfiguratorBusinessObject businessObject, string value)
        {
            return new KeyValuePair<string, string>(businessObject.TreeId, value);
        }

        private static string GetCountString(UserSelectionConfiguratorList list)
        {
            // Invariant culture keeps the text readable by int.Parse in SetSelection on any
            // machine culture.
            return list.Count.ToString(CultureInfo.InvariantCulture);
        }

        private static string GetOptionalBoolString(UserSelectionConfiguratorOptionalBool node)
        {
            if (!node.HasValue)
                return string.Empty;

            // This yields "True" or "False", which bool.Parse reads back without regard to case.
            return node.Value.ToString();
        }

        private static string GetOptionalDoubleString(UserSelectionConfiguratorOptionalDouble node)
        {
            if (!node.HasValue)
                return string.Empty;
            // Invariant culture writes 1.5 rather than "1,5", which matches double.Parse in
            // SetSelection.
            return node.Value.ToString(CultureInfo.InvariantCulture);
        }

        private static string GetOptionalIntString(UserSelectionConfiguratorOptionalInt node)
        {
            if (!node.HasValue)
                return string.Empty;
            return node.Value.ToString(CultureInfo.InvariantCulture);
        }

        private static string GetOptionalStringString(UserSelectionConfiguratorOptionalString node)
        {
            if (!node.HasValue)
                return string.Empty;
            // A value that is set but empty also yields an empty string, and SetUserSelections
            // then clears that node instead of restoring it.
            return node.Value;
        }

		#endregion Private Methods
	}

	#region Setter

	internal class UserSelectionSetter
	{
		#region Fields

		private readonly ILogger _logger;

		#endregion Fields

		#region Constructors

		public UserSelectionSetter(IGraph model, IModelInitializer modelInitializer, ILogger logger)
		{
			_logger = logger;
			Model = model;
			ModelInitializer = modelInitializer;
		}

		#endregion Constructors

		#region Properties

		protected IModelInitializer ModelInitializer { get; }
		protected IGraph Model { get; }

		#endregion Properties

		#region Methods

		private void ClearAllSelections()
		{
			// Deepest nodes are cleared first, for example "a.b.c" before "a.b". ToList takes a
			// snapshot, so the loop does not run over the live node sequence while clearing.
			foreach (UserSelectionConfiguratorBusinessObject node in
				Model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>()
					 .OrderByDescending(node => CountTreeIdSeparators(node.TreeId))
					 .ToList())
				ClearSelection(node);
		}

		private void ClearSelection(UserSelectionConfiguratorBusinessObject node)
		{
			ModelInitializer.ClearSelection(Model, node);
		}

		private static int CountTreeIdSeparators(string treeId)
		{
			return treeId.Count(character => character == '.');
		}

		private UserSelectionConfiguratorBusinessObject GetNode(string treeId)
		{
			// This returns the first node with a matching id, or null when there is none.
			return Model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>().FirstOrDefault(node => node.TreeId == treeId);
		}

		private void SetListCount(UserSelectionConfiguratorBusinessObject node, int count)
		{
			// Only list nodes reach this method, so the as-cast does not yield null here.
			UserSelectionConfiguratorListHelper.UpdateCount(Model, node as UserSelectionConfiguratorList, count, ModelInitializer);
		}

		private bool SetSelection(UserSelectionConfiguratorBusinessObject node, string value)
		{
			// Any exception, including a parse FormatException or OverflowException, is logged and
			// turned into false.
			try
			{
				// A node of any other type is left unchanged and still counts as success.
				if (node is UserSelectionConfiguratorList)
					SetListCount(node, int.Parse(value, CultureInfo.InvariantCulture));
				else if (node is UserSelectionConfiguratorOptionalString)
					(node as UserSelectionConfiguratorOptionalString).Value = value;
				else if (node is UserSelectionConfiguratorOptionalDouble)
					(node as UserSelectionConfiguratorOptionalDouble).Value = double.Parse(value, CultureInfo.InvariantCulture);
				else if (node is UserSelectionConfiguratorOptionalInt)
					(node as UserSelectionConfiguratorOptionalInt).Value = int.Parse(value, CultureInfo.InvariantCulture);
				else if (node is UserSelectionConfiguratorOptionalBool)
					(node as UserSelectionConfiguratorOptionalBool).Value = bool.Parse(value);
			}
			catch (Exception)
			{
				_logger.Warning($"The value {value} could not be assigned to the option {node.TreeId}.", this);
				return false;
			}

			return true;
		}

		public bool SetUserSelections(IEnumerable<KeyValuePair<string, string>> userSelections)
		{
			// One failure does not stop the loop. For example, an unknown key sets this to false
			// while the other pairs are still applied.
			bool hasSucceeded = true;

			// OrderBy is stable, so pairs at the same depth keep their input order.
			List<KeyValuePair<string, string>> sortedList = SortUserSelections(userSelections).ToList();
			foreach (KeyValuePair<string, string> pair in sortedList)
			{
				string value = pair.Value;
				UserSelectionConfiguratorBusinessObject node = GetNode(pair.Key);
				if (node == null)
				{
					hasSucceeded = false;
				}
				else
				{
					// An empty value clears the node instead of being parsed.
					if (value == string.Empty)
						ClearSelection(node);
					else
						hasSucceeded &= SetSelection(node, value);
				}
			}
			// Only an empty input clears everything. A non-empty input leaves unmentioned nodes as
			// they are.
			if (!sortedList.Any())
				ClearAllSelections();

			return hasSucceeded;
		}

		private static IEnumerable<KeyValuePair<string, string>> SortUserSelections(IEnumerable<KeyValuePair<string, string>> userSelections)
		{
			return userSelections.OrderBy(pair => CountTreeIdSeparators(pair.Key));
		}

		#endregion Methods
	}

	#endregion Setter
}
