/*
 * Supplies the user-selection engine with the energy transformer selector's actions, its option
 * graph and its reset rules. The constructor builds the triggered actions and the single article
 * action. CreateRootGraph builds a root with one composition page, FirstPage, holding string and
 * int options. ClearSelection dispatches on the element's runtime type and writes per-option
 * defaults chosen by option name. List elements are not supported, so creating or initialising one
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core.ArticleActions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core.TriggeredActions;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
	/// <summary>
	/// Acts as its own model initializer through the ModelInitializer property.
	/// </summary>
	public class EnergyTransformerSelectorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
	{
		#region Public Constructors

		/// <summary>
		/// The type string reaches only PopulateRootModel. Both sequences are lazy iterators, so
		/// every enumeration creates fresh action instances.
		/// </summary>
		public EnergyTransformerSelectorFactory(string energyTransformerType)
		{
			TriggeredActions = GetTriggeredActions(energyTransformerType);
			ArticleActions = GetArticleActions();
		}

		#endregion Public Constructors

		#region Public Properties

		public IEnumerable<IArticleAction> ArticleActions { get; }

		public IModelInitializer ModelInitializer => this;

		public IEnumerable<ITriggeredAction> TriggeredActions { get; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Types are tried in the order list, optional string, optional int, optional bool, and the
		/// first match returns; any other element type is left unchanged.
		/// </summary>
		public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
		{
			var list = element as UserSelectionConfiguratorList;
			if (list != null)
			{
				ClearList(model, list);
				return;
			}

			var optionalString = element as UserSelectionConfiguratorOptionalString;
			if (optionalString != null)
			{
				ClearOptionalString(optionalString);
				return;
			}

			var optionalInt = element as UserSelectionConfiguratorOptionalInt;
			if (optionalInt != null)
			{
				ClearOptionalInt(optionalInt);
				return;
			}

			var optionalBool = element as UserSelectionConfiguratorOptionalBool;
			if (optionalBool != null)
			{
				ClearOptionalBool(optionalBool);
				return;
			}
		}

		/// <summary>
		/// Returns no pairs, so nothing is carried over from an old project device.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
		{
			return Enumerable.Empty<KeyValuePair<string, string>>();
		}

		/// <summary>
		/// Always throws, as does InitializeListElement, because this selector builds no list
		/// elements.
		/// </summary>
		public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
		{
			throw new UserSelectorAccessoryChooserException();
		}

		public IGraph CreateRootGraph()
		{
			IGraph model = new GraphFactory().CreateGraph();
			model.RaiseAggregatesObjectChanged = true;

			UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "EnergyTransformerSelector");

			UserSelectionConfiguratorComposition firstPage = UserSelectionConfiguratorCompositionHelper
				.AddComposition(model, "FirstPage", root);

			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "BaseUnit", firstPage, this, false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "EnergyTransformerEnable", firstPage, this, false);
			// The upper bound is the largest catalogue primary current, looked up once each time a
			// graph is built.
			UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "PrimaryCurrent", firstPage, this, 1, GetMaxPrimaryCurrent(), false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SecondaryCurrent", firstPage, this, false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ConnectionType", firstPage, this, false);
			// Must stay within 1 to 100, the range GetMaxPermittedResistance accepts; a value
			// outside it makes the calculator throw.
			UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "CableLength", firstPage, this, 1, 100, false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MeasurementAccuracy", firstPage, this, false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SecondaryCableDiameter", firstPage, this, false);
			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PrimaryCableDiameter", firstPage, this, false);

			UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "EnergyTransformerMlfb", firstPage, this, false);

			return model;
		}

		public int GetDefaultElementCount()
		{
			return 1;
		}

		public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
		{
			throw new UserSelectorAccessoryChooserException();
		}

		#endregion Public Methods

		#region Private Methods

		private static IEnumerable<IArticleAction> GetArticleActions()
		{
			yield return new EnergyTransformerArticleAction();
		}

		/// <summary>
		/// Reads EnergyTransformerPrimaryCurrent for each EnergyTransformer member of the ET200_SP
		/// group and skips members without it. The maximum is rounded with Math.Round's default
		/// half-to-even rule, so 99.6 becomes 100 and 100.5 also becomes 100. With no values at
		/// all, it falls back to 100.
		/// </summary>
		private static int GetMaxPrimaryCurrent()
		{
			var productService = ServiceLocator.Current.GetInstance<IProductService>();
			var allValues = productService.GetArticleGroupMembers("ET200_SP", EditionsFilterMode.Use, "EnergyTransformer")
				.Select(mlfb => EnergyTransformerCalculator.GetDoubleProperty(productService, mlfb, "EnergyTransformerPrimaryCurrent"))
				.Where(value => value != null).ToList();

			if (!allValues.Any())
			{
				return 100;
			}

			return (int)Math.Round(allValues.Max(value => value.Value), 0);
		}

		private static IEnumerable<ITriggeredAction> GetTriggeredActions(string energyTransformerType)
		{
			yield return new PopulateRootModel(energyTransformerType);
			yield return new DisableEnergyTransformer();
			yield return new FilterEnergyTransformerMlfbs();
		}

		private void ClearList(IGraph model, UserSelectionConfiguratorList list)
		{
			// Brings the list back to GetDefaultElementCount, which is one element.
			var expectedChildren = GetDefaultElementCount();

			UserSelectionConfiguratorListHelper.UpdateCount(model, list, expectedChildren, this);
		}

		private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
		{
			element.Value = false;
		}

		private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt element)
		{
			// Integer defaults are chosen by option name; 5 for CableLength lies inside the 1 to
			// 100 range the calculator accepts, and unnamed options go to their minimum.
			string name = element.Name;
			switch (name)
			{
				case "PrimaryCurrent":
					element.Value = 100;
					break;

				case "CableLength":
					element.Value = 5;
					break;

				default:
					element.Value = element.MinValue;
					break;
			}
		}

		private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element) 
		{
			// Defaults use the same invariant-culture form as ConstantLists, e.g. "1.5", one of
			// the five diameters the calculator accepts. Options without a case here, such as
			// BaseUnit and EnergyTransformerMlfb, are cleared instead.
			string name = element.Name;
			switch (name)
			{
				case "EnergyTransformerEnable":
					element.Value = "EnergyTransformerSelector.EnergyTransformerEnable.Yes";
					break;

				case "SecondaryCurrent":
					element.Value = "EnergyTransformerSelector.SecondaryCurrent.NoMatter";
					break;

				case "ConnectionType":
					element.Value = "EnergyTransformerSelector.ConnectionType.ThreePhase";
					break;

				case "MeasurementAccuracy":
					element.Value = 3.ToString(CultureInfo.InvariantCulture);
					break;

				case "SecondaryCableDiameter":
					element.Value = 1.5.ToString(CultureInfo.InvariantCulture);
					break;

				case "PrimaryCableDiameter":
					element.Value = 17.5.ToString(CultureInfo.InvariantCulture);
					break;

				default:
					element.ClearValue();
					break;
			}
		}

		#endregion Private Methods
	}
}
