/*
 * Finds options in the selector graph by page name and option name, going from the root to a page
 * composition to one of its children. The typed getters are extension methods on IGraph. They cast
 * the found child directly, so a child of another option type throws InvalidCastException.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
	public static class StructureHelper
	{
		#region Public Methods

		public static UserSelectionConfiguratorOptionalInt GetIntOnPage(this IGraph model, string pageName, string optionName)
		{
			return (UserSelectionConfiguratorOptionalInt)GetOptionOnPage(model, pageName, optionName);
		}

		/// <summary>
		/// Pages are looked up as direct children of the graph's root, such as the FirstPage
		/// composition the factory creates.
		/// </summary>
		public static UserSelectionConfiguratorComposition GetPage(IGraph model, string pageName)
		{
			var compositionRoot = UserSelectionConfiguratorHelper.GetRoot(model);

			return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, compositionRoot, pageName);
		}

		public static UserSelectionConfiguratorOptionalString GetStringOnPage(this IGraph model, string pageName, string optionName)
		{
			return (UserSelectionConfiguratorOptionalString)GetOptionOnPage(model, pageName, optionName);
		}

		#endregion Public Methods

		#region Private Methods

		private static UserSelectionConfiguratorBusinessObject GetOptionOnPage(IGraph model, string pageName, string optionName)
		{
			UserSelectionConfiguratorComposition page = GetPage(model, pageName);

			return UserSelectionConfiguratorHelper.GetChild(model, page, optionName);
		}

		#endregion Private Methods
	}
}
