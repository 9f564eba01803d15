/*
 * Adapts NonModuleConnectionCablesVisibilityBase to the code reader: it adds three triggers to
 * those the base declares, and answers the reader lookup with the selected mobile or stationary
 * reader.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{	
	internal class NonModuleConnectionCablesVisibility : NonModuleConnectionCablesVisibilityBase
	{
		public NonModuleConnectionCablesVisibility( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer )
			: base( serviceWrapper, modelInitializer )
		{
		}		

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CameraAndLensPage";
				yield return "CodeReaderMlfb";
				yield return "MobileCodeReaderMlfb";
				// The base triggers are yielded after the three code reader ones, so this override
				// keeps every trigger the base class declares.
				foreach ( var trigger in base.Triggers )
				{
					yield return trigger;
				}
			}
		}

		protected override string GetReaderMlfb( IGraph model )
		{
			return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
		}
	}
}
