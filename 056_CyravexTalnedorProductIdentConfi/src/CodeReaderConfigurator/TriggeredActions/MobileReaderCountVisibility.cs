/*
 * Shows the mobile reader count option only while the mobile reader option is visible and the
 * current device's type id is IdentPlantConfiguration, and recomputes this when the SystemPage or
 * StationaryOrMobile trigger fires.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
	internal class MobileReaderCountVisibility : CommonSystemTriggeredAction
	{
		public MobileReaderCountVisibility( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice )
			: base( serviceWrapper, modelInitializer, solutionGraph, currentDevice )
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "SystemPage";
				yield return "StationaryOrMobile";
			}
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var mobileReaderMlfbOption = CodeReaderStructureHelper.GetMobileReaderMlfbOption(model);

			var mobileReaderCountOption = CodeReaderStructureHelper.GetMobileReaderCountOption(model);

			// Visibility is reassigned on every run, so hiding the mobile reader option also hides
			// the count. With any other device type, the count stays hidden whatever the reader
			// option does.
			mobileReaderCountOption.Visible = mobileReaderMlfbOption.Visible && ( CurrentDevice.DeviceTypeId == "IdentPlantConfiguration" );
		}
	}
}
