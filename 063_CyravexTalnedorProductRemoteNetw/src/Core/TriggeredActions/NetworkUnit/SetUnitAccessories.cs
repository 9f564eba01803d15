using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Availability and SelectedValue attribut of the UnitAccessories dropdown item.
	/// </summary>
	internal class SetUnitAccessories : NetworkUnitTriggeredActionBase
	{
		private readonly RemoteNetworksFactory _remoteNetworksFactory;

		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		/// <param name="remoteNetworksFactory"></param>
		public SetUnitAccessories( ServiceWrapper serviceWrapper, RemoteNetworksFactory remoteNetworksFactory ) : base( serviceWrapper )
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
				yield return StructureNames.NetworksPage.NetworksUnits;
				yield return StructureNames.NetworkUnit.Device;
			}
		}

		/// <summary>
		/// Updates the UnitAccessories dropdown item depending on the selected Device option.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
		{
			var unitAccessoriesList = StructureHelper.GetAccessoriesList( model, row );
			// One accessory row is wanted per value returned for the selected device.
			var mlfbValues = RemoteNetworksHelper.GetAccessoriesValues( StructureHelper.GetDeviceOption( model, row ), ServiceWrapper.ProductService ).ToList();

			// The list is resized first so the row count equals the value count; the loop below
			// indexes both lists and relies on that match.
			UserSelectionConfiguratorListHelper.UpdateCount( model, unitAccessoriesList, mlfbValues.Count, _remoteNetworksFactory );

			var accessorieListElements = UserSelectionConfiguratorListHelper.GetOrderedChildren( model, unitAccessoriesList ).ToList();

			for( var i = 0; i < accessorieListElements.Count; i++ )
			{
				// The i-th row always gets the i-th value, so the order from the helper decides
				// which row holds which accessory.
				UpdateAccessoryRow( model, accessorieListElements[ i ], mlfbValues[ i ] );
			}
		}

		private void UpdateAccessoryRow( IGraph model, UserSelectionConfiguratorListElement listElement, string mlfb )
		{
			var accessoryMlfb = StructureHelper.GetAccessoryMlfbOption( model, listElement );
			var enableOption = StructureHelper.GetAccessoryEnabledOption( model, listElement );

			// Only an unset flag is defaulted to true; a row disabled for a KeyPlug stays
			// disabled.
			if( !enableOption.HasValue )
			{
				enableOption.Value = true;
			}

			// Each row offers exactly one value, so the only choice is that single accessory.
			SetAvailableValuesAndSelectValue( accessoryMlfb, Enumerable.Repeat( mlfb, 1 ) );
		}
	}
}
