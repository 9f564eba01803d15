/*
 * Sets the communication choices offered for the chosen control. Profinet is always offered first.
 * Profibus is appended for every control value except the S7-1500 software controller key, so that
 * controller gets Profinet only.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class SystemCommunication : TriggeredAction
	{
		public SystemCommunication(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Control";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString controlOption = StructureHelper.GetControlOption(model);
			UserSelectionConfiguratorOptionalString communicationOption = StructureHelper.GetCommunicationOption(model);

			List<string> availableCommunications = new List<string>
			{
				"PlantConfigurator.System.Profinet"
			};

			// A null control value also differs from the key, so it gets Profibus as well.
			if (controlOption.Value != "PlantConfigurator.System.S71500SoftwareController")
			{
				availableCommunications.Add("PlantConfigurator.System.Profibus");
			}

			SetAvailableValuesAndSelectValue(communicationOption, availableCommunications);
		}
	}
}
