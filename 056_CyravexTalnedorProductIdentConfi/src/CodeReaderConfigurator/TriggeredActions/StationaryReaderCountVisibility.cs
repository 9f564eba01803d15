/*
 * Controls whether the stationary reader count option is shown, and recomputes this when the
 * CameraAndLensPage trigger fires. The decision depends only on the system type, not on any option
 * in the model.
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
	internal class StationaryReaderCountVisibility : CommonSystemTriggeredAction
	{
		public StationaryReaderCountVisibility( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice )
			: base( serviceWrapper, modelInitializer, solutionGraph, currentDevice )
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CameraAndLensPage";
			}
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var stationaryReaderCountOption = CodeReaderStructureHelper.GetStationaryReaderCountOption( model );
			
			// The count is shown only for IdentPlantConfiguration systems. Any other system type
			// hides it, even when a stationary reader is selected.
			stationaryReaderCountOption.Visible = IdentSystemType == IdentSystemType.IdentPlantConfiguration;
		}
	}
}
