using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Availability and SelectedValue attribut of the Connections dropdown item.
	/// </summary>
	internal class SetUnitConnections : NetworkUnitTriggeredActionBase
	{
		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetUnitConnections(ServiceWrapper serviceWrapper) : base(serviceWrapper)
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers => new[]
		{
			StructureNames.NetworksPage.NetworksUnits,
			StructureNames.SystemPage.ConnectionType
		};

		/// <summary>
		/// Updates the Connections dropdown item with the available unit connections.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow(IGraph model, UserSelectionConfiguratorListElement row)
		{
			// The connection values do not depend on the row, so every row gets the same list.
			var connectionOption = StructureHelper.GetConnectionOption( model, row );
			// Rerun on list and connection type changes so that newly added rows are filled as
			// well.
			var availableValues = RemoteNetworksHelper.GetUnitConnectionValues();

			SetAvailableValuesAndSelectValue( connectionOption, availableValues );
		}
	}
}
