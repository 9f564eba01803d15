/*
 * Checks, for each ASi unit, whether the composition its option selects is still among the
 * connectable compositions. If it is, the composition's id is stored on the option so later
 * updates can follow it by id. If it is not, the value is cleared and the stored UnitToConnectToId
 * is removed. Unlike the visibility-and-values action, this runs regardless of the AS-interface
 * option and also lists AsiUnitToConnectTo as a trigger.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class SetAsiCompositionToConnectTo : SetAsiCompositionToConnectToBase
	{
		public SetAsiCompositionToConnectTo(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "AsiUnitToConnectTo";
				yield return "Control";
				yield return "Periphery";
				yield return "AsInterface";
				yield return "UnitName";
				yield return "Units";
				yield return "AsiUnitName";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			foreach (var unit in StructureHelper.GetAllAsiUnits(model))
			{
				var asiCompositionToConnectToOption = StructureHelper.GetAsiCompositionToConnectToOption(model, unit);
				var compositionToConnectTo = GetAllCompositionsToConnectTo(model);

				var saveSelectedComposition = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, asiCompositionToConnectToOption);
				// A null result falls through to clearing as well.
				if (saveSelectedComposition != null && compositionToConnectTo.Contains(saveSelectedComposition))
				{
					UnitConnectionHelper.SetCompositionToConnectToId(asiCompositionToConnectToOption, saveSelectedComposition.Id);
					continue;
				}
				asiCompositionToConnectToOption.ClearValue();
				asiCompositionToConnectToOption.Properties.TryRemove("UnitToConnectToId");
			}
		}
	}
}
