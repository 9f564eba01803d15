/*
 * Hides the IO-Link port option in the selection model when this communication-page action runs.
 * For RFID systems it returns early and leaves the option's visibility unchanged.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
	internal class HideAdditionalNetworkOptons : CommonSystemTriggeredAction
	{
		public HideAdditionalNetworkOptons(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
			: base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
		{
		}

		/// <summary>
		/// Yields one trigger name, so this action is tied only to the communication page key.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CommunicationPage";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			if (this.IdentSystemType == IdentSystemType.RfidSystems) //bei RFID und der entsprechenden Hardware geht IO-Link nicht
			{
				return;
			}

			// Looks the option up in the model on each run and only sets it hidden; nothing here
			// makes it visible again.
			CommonStructureHelper.GetIoLinkPortOption(model).Visible = false;
		}
	}
}
