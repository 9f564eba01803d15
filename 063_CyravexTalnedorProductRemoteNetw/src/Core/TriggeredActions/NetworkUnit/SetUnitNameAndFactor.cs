using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Graph;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.TriggeredActions.NetworkUnit
{
	/// <summary>
	/// Sets the Unit Name and Unit Factor option to a default value if not set.
	/// </summary>
	internal class SetUnitNameAndFactor : NetworkUnitTriggeredActionBase
	{
		private const string UnitNameDefault = "RemoteNetworksConfigurator.NetworkUnit.UnitName.Default";

		/// <summary>
		/// Inits the triggered action with the given parameters.
		/// </summary>
		/// <param name="serviceWrapper"></param>
		public SetUnitNameAndFactor( ServiceWrapper serviceWrapper ) : base( serviceWrapper )
		{ }

		/// <summary>
		/// Gets the names of the options that trigger this action.
		/// </summary>
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return StructureNames.NetworksPage.NetworksUnits;
				yield return StructureNames.SystemPage.ConnectionType;
			}
		}

		/// <summary>
		/// Sets a default unit name and a default unit factor if not already set.
		/// </summary>
		/// <param name="model"></param>
		/// <param name="row"></param>
		protected override void UpdateRow( IGraph model, UserSelectionConfiguratorListElement row )
		{
			var unitNameDefault = ServiceWrapper.GetProgramText( UnitNameDefault );
			var unitNameOption = StructureHelper.GetUnitNameOption( model, row );
			// A name the user has entered is never replaced.
			if( !unitNameOption.HasValue )
			{
				// use sorting to have an unique value, sorting overtakes guaranted this
				var sorting = row.Sorting + 1;
				// Sorting starts at zero, so the first row gets the suffix _1, the third _3.
				unitNameOption.Value = $"{unitNameDefault}_{sorting}";
			}
			var unitFactorOption = StructureHelper.GetUnitFactorOption( model, row );
			// A factor already set is kept; only an empty factor falls back to its minimum.
			if( unitFactorOption.HasValue )
			{
				return;
			}

			unitFactorOption.Value = unitFactorOption.MinValue;
		}
	}
}
