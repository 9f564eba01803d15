using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Remote Network Unit NeedSinemaRemoteConnect option based on the existing SinemaProductUnits.
	/// </summary>
	internal class SetNeedSinemaRemoteConnect : NetworkUnitTriggeredActionBase
	{
		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetNeedSinemaRemoteConnect( ServiceWrapper serviceWrapper ) : base( serviceWrapper )
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.NetworksPage.NetworksUnits;
			}
		}

		/// <summary>
		/// Updates the given row depending on the existing SinemaProductUnits if not already set.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
		{
			var productUnitsList = StructureHelper.GeSinemaProductUnitsList( model );

			var needSinemaPlatformOption = StructureHelper.GetNeedSinemaPlatformOption( model, row );

			// An existing answer, whether true or false, is never overwritten, so a user choice
			// survives later changes to the list.
			if( needSinemaPlatformOption.HasValue )
			{
				return;
			}

			// The platform is assumed needed as soon as at least one product unit exists; with an
			// empty list it defaults to false.
			needSinemaPlatformOption.Value = productUnitsList.Count >= 1;
		}
	}
}
