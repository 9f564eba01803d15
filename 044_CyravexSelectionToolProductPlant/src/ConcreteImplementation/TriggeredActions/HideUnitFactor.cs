/*
 * Hides a unit's factor option while that unit's connect-to-unit flag is set. For each changed
 * bool option, the owning unit is looked up. Its factor option is shown when the flag is hidden,
 * unset or false, and hidden only when the flag is visible and true.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class HideUnitFactor : TriggeredAction
	{
		public HideUnitFactor(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "ConnectToUnit";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			foreach (var changedBool in changedOptions.OfType<UserSelectionConfiguratorOptionalBool>())
			{
				bool showFactorOption = !changedBool.Visible || !changedBool.HasValue || !changedBool.Value;
				var unit = StructureHelper.GetUnitFromOption(model, changedBool);
				var unitFactorOption = StructureHelper.GetUnitFactorOption(model, unit);
				unitFactorOption.Visible = showFactorOption;
			}
		}
	}
}
