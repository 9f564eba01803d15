/*
 * Adapts NonModuleConnectionCablesBase to the code reader by supplying two things: the triggers
 * that rerun it, and the reader article it works from. The class adds no behaviour of its own
 * beyond these two overrides.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
	internal class NonModuleConnectionCables : NonModuleConnectionCablesBase
	{
		public NonModuleConnectionCables( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice )
			: base( serviceWrapper, modelInitializer, solutionGraph, currentDevice )
		{
		}		

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CameraAndLensPage";
				yield return "CodeReaderMlfb";
				yield return "MobileCodeReaderMlfb";
				yield return "ConnectionType";
				yield return "NonModuleConnection";
				yield return "UsePreassembledCable";
				yield return "ReaderCommunicationType";
			}
		}

		/// <summary>
		/// Returns whichever of the mobile or stationary reader CodeReaderHelper reports as
		/// selected, so the same inherited cable handling serves both kinds of reader.
		/// </summary>
		protected override string GetReaderMlfb( IGraph model )
		{
			return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
		}
	}
}
