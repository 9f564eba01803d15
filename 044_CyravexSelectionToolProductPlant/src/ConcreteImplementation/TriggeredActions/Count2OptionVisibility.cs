/*
 * Shows a module row's Count2 option only for the mixed input/output module types. Each changed
 * string option is treated as a module-type option: its module row is looked up from it. The row's
 * Count2 option becomes visible when the value is the digital or the analog input/output type, and
 * is hidden for any other or unset value.
 */
using System.Collections.Generic;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class Count2OptionVisibility : TriggeredAction
	{
		public Count2OptionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "IoType";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			foreach (var moduleTypeOption in changedOptions.OfType<UserSelectionConfiguratorOptionalString>())
			{
				var moduleRow = StructureHelper.GetModuleRowFromChild(model, moduleTypeOption);
				var count2Option = StructureHelper.GetCount2Option(model, moduleRow);
				count2Option.Visible = IsMixed(moduleTypeOption);
			}
		}

		private static bool IsMixed(UserSelectionConfiguratorOptionalString moduleTypeOption)
		{
			return moduleTypeOption.ValueIsEqualTo("PlantConfigurator.ModuleTypes.DigitalInputOutput") ||
			       moduleTypeOption.ValueIsEqualTo("PlantConfigurator.ModuleTypes.AnalogInputOutput");
		}
	}
}
