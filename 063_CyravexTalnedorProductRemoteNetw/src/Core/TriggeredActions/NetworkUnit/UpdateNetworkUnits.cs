using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.Constants;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Removes all network units if the product connection type is selected and no SinemaProductUnits exist.
	/// </summary>
	internal class UpdateNetworkUnits : RemoteNetworksConfiguratorTriggeredAction
	{
		private readonly RemoteNetworksFactory _remoteNetworksFactory;

		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		/// <param name="remoteNetworksFactory"></param>
		public UpdateNetworkUnits( ServiceWrapper serviceWrapper, RemoteNetworksFactory remoteNetworksFactory ) : base( serviceWrapper )
		{
			_remoteNetworksFactory = remoteNetworksFactory;
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.SystemPage.SinemaProductUnits;
				yield return StructureNames.SystemPage.ConnectionType;
			}
		}

		/// <summary>
		/// Clears the network units list if the product connection type is selected and no SinemaProductUnits exist.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="changedOptions"></param>
		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var connectionTypeOption = StructureHelper.GetRemoteNetworksTypeOption( model );
			var sinemaProductUnits = StructureHelper.GeSinemaProductUnitsList( model );
			var networkUnits = StructureHelper.GetNetworkUnitsList( model );

			// For any connection type other than product the network units are left untouched.
			if( !connectionTypeOption.ValueIsEqualTo( RemoteNetworksConstants.ConnectionType.Product ) )
			{
				return;
			}

			// Product connections need at least one product unit; without any, all network units
			// are removed.
			if( sinemaProductUnits.Count < 1 )
			{
				// A count of zero removes every row through the shared list helper, the same call
				// used to grow or shrink lists elsewhere.
				UserSelectionConfiguratorListHelper.UpdateCount( model, networkUnits, 0, _remoteNetworksFactory );
			}
		}
	}
}
