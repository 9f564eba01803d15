using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Availability and SelectedValue attribut of the DataTransmissions dropdown item.
	/// </summary>
	internal class SetUnitDataTransmissions : NetworkUnitTriggeredActionBase
	{
		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetUnitDataTransmissions(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers => new[]
		{
			StructureNames.NetworkUnit.Connection
		};

		/// <summary>
		/// Updates the DataTransmissions dropdown item depending on the selected Connection option.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow( IGraph model, UserSelectionConfiguratorListElement row )
		{
			// Only the connection drives the list here; a change of data transmission in turn
			// triggers the device list.
			var connectionOption = StructureHelper.GetConnectionOption( model, row );
			var dataTransmissionOption = StructureHelper.GetDataTransmissionOption( model, row );

			var availableValues = RemoteNetworksHelper.GetUnitDataTransmissionValues( connectionOption );

			// The previous selection may no longer be among the new values; the base method
			// decides what is then selected.
			SetAvailableValuesAndSelectValue( dataTransmissionOption, availableValues );
		}
	}
}
