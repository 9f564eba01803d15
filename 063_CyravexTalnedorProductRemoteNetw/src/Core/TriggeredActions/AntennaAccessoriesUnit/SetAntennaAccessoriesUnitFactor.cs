using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.AntennaAccessoriesUnit
{
	/// <summary>
	/// Sets the UnitFactor of the antenna accessories units.
	/// </summary>
	internal class SetAntennaAccessoriesUnitFactor : NetworkUnitTriggeredActionBase
	{
		public SetAntennaAccessoriesUnitFactor( ServiceWrapper serviceWrapper ) : base( serviceWrapper )
		{
		}

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.NetworkUnit.AntennaAccessories;
			}
		}

		/// <summary>
		/// Sets the unit factor of each antenna accessories unit to its minimum value if not already set.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow( IGraph model, UserSelectionConfiguratorListElement row )
		{
			var antennaAccessoriesUnitList = StructureHelper.GetAntennaAccessoriesUnitList( model, row );

			// The list is copied with ToList before the loop so that setting values cannot disturb
			// the enumeration of the children.
			foreach( var listElement in UserSelectionConfiguratorListHelper.GetOrderedChildren( model, antennaAccessoriesUnitList ).ToList() )
			{
				var unitFactorOption = StructureHelper.GetSinemaUnitFactorOption( model, listElement );
				// A factor the user has already set is kept; only empty factors are filled.
				if( unitFactorOption.HasValue )
				{
					continue;
				}

				// An empty factor starts at the option's minimum, so a new antenna accessories
				// unit counts as at least the lowest allowed amount.
				unitFactorOption.Value = unitFactorOption.MinValue;
			}
		}
	}
}
