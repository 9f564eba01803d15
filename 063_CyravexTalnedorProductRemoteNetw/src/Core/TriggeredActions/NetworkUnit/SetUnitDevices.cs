using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Availability and SelectedValue attribut of the Devices dropdown item.
	/// </summary>
	internal class SetUnitDevices : NetworkUnitTriggeredActionBase
	{
		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetUnitDevices(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers => new[]
		{
			StructureNames.NetworkUnit.DataTransmission
		};

		/// <summary>
		/// Updates the Devices dropdown item depending on the selected Connection and DataTransmission option.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow( IGraph model, UserSelectionConfiguratorListElement row )
		{
			// Devices depend on both connection and data transmission, but only a data
			// transmission change triggers this, so a connection change reaches it through the
			// refilled data transmission.
			var connectionOption = StructureHelper.GetConnectionOption( model, row );
			var dataTransmissionOption = StructureHelper.GetDataTransmissionOption( model, row );
			var deviceOption = StructureHelper.GetDeviceOption( model, row );

			var availableValues = RemoteNetworksHelper.GetUnitDeviceValues( connectionOption, dataTransmissionOption, ServiceWrapper.ProductService );

			// Same replacement of available values and selection as for the other dropdowns.
			SetAvailableValuesAndSelectValue( deviceOption, availableValues );
		}
	}
}
