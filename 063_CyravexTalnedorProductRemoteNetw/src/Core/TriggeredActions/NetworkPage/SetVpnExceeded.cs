using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.Constants;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkPage
{
	/// <summary>
	/// Sets the state of the information window to display the VPN amount based on Connection options and SinemaUnits.
	/// </summary>
	internal class SetVpnExceeded : RemoteNetworksConfiguratorTriggeredAction
	{
		/// <summary>
		/// inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetVpnExceeded( ServiceWrapper serviceWrapper ) : base( serviceWrapper)
		{ }

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.SystemPage.RemoteNetworks;
				yield return StructureNames.SystemPage.SinemaProductUnits;
				yield return StructureNames.NetworksPage.NetworksUnits;
				yield return StructureNames.NetworkUnit.UnitFactor;
				yield return StructureNames.SinemaConnectUnit.UnitFactor;
			}
		}

		/// <summary>
		/// Sets the state of the information window to display the VPN amount based on Connection options and SinemaUnits.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="changedOptions"></param>
		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var vpnExceededOption = StructureHelper.GetVpnExceededOption( model );

			// if the VPN Sinema Scalance options is used ignore VPN exceeded notice
			if( StructureHelper.GetRemoteNetworksOption(model).ValueIsEqualTo( RemoteNetworksConstants.RemoteNetworks.Scalance ) )
			{
				vpnExceededOption.Value = false;
				return;
			}

			var sinemaProductUnits = StructureHelper.GeSinemaProductUnitsList( model );
			// Available capacity is the sum over all product units; a unit missing its factor or
			// products adds 0.
			var availableVpn = UserSelectionConfiguratorListHelper.GetOrderedChildren( model, sinemaProductUnits ).ToList().Sum( row => GetAvailableVpnValue( model, row ) );

			var remoteNetworks = StructureHelper.GetNetworkUnitsList( model );
			// Demand is the sum of the network unit factors, unset factors counting 0. Factors 2
			// and 3 against a capacity of 4 give 5 > 4 and raise the notice; equal totals do not.
			var vpnAmount = UserSelectionConfiguratorListHelper.GetOrderedChildren( model, remoteNetworks ).Sum( row => GetNetworkUnitFactor( model, row ) );

			vpnExceededOption.Value = vpnAmount > availableVpn;
		}

		private int GetAvailableVpnValue( IGraph model, UserSelectionConfiguratorListElement row )
		{
			var factorOption = StructureHelper.GetSinemaUnitFactorOption( model, row );

			if( !factorOption.HasValue )
			{
				// An incomplete unit contributes no capacity instead of failing the whole sum.
				return 0;
			}

			var unitProductsOption = StructureHelper.GetSinemaUnitProductsOption( model, row );
			if( !unitProductsOption.HasValue )
			{
				return 0;
			}

			// The capacity per unit comes from its factor and selected products through the
			// product service.
			return RemoteNetworksHelper.GetAvailableVpn( factorOption.Value, unitProductsOption.Value, ServiceWrapper.ProductService );
		}

		private static int GetNetworkUnitFactor( IGraph model, UserSelectionConfiguratorListElement row )
		{
			var unitFactorOption = StructureHelper.GetUnitFactorOption( model, row );

			if( unitFactorOption.HasValue )
			{
				return unitFactorOption.Value;
			}

			return 0;
		}
	}
}
