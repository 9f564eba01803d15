/*
 * Pairs each article option with its count option and passes each pair to UpdateCountOption from
 * SetDefaultNumericValuesBase. The three pairs cover the communication module, the stationary
 * reader and the mobile reader. The action reruns when any of those three article options changes.
 * No pair reads another pair's options here, so the calls do not depend on each other's order.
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
	internal class SetDefaultNumericValues : SetDefaultNumericValuesBase
	{
		public SetDefaultNumericValues( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice )
			: base( serviceWrapper, modelInitializer, solutionGraph, currentDevice )
		{
		}

		
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CommunicationModuleMlfb";
				yield return "CodeReaderMlfb";
				yield return "MobileCodeReaderMlfb";
			}
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var communicationModuleMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
			var communicationModuleCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);

			// All three pairs are updated on every run, not just the one that changed;
			// changedOptions is not read here.
			UpdateCountOption(communicationModuleMlfbOption, communicationModuleCountOption);

			var stationaryReaderMlfbOption = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);
			var countReaderOption = CodeReaderStructureHelper.GetStationaryReaderCountOption(model);

			UpdateCountOption(stationaryReaderMlfbOption, countReaderOption);

			var mobileReaderMlfbOption = CodeReaderStructureHelper.GetMobileReaderMlfbOption(model);
			var mobileReaderCountOption = CodeReaderStructureHelper.GetMobileReaderCountOption(model);

			UpdateCountOption(mobileReaderMlfbOption, mobileReaderCountOption);

		}
	}
}
