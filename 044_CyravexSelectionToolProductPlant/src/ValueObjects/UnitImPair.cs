/*
 * Pairs the user selection list element of a unit with the list element of its interface module;
 * both are set once in the constructor and stored without null checks.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object with pair of unit and interface module.
	/// </summary>
	public class UnitImPair
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnitImPair" /> class.
		/// </summary>
		/// <param name="unit">Unit user selection model.</param>
		/// <param name="im">Interface module user selection model.</param>
		public UnitImPair(UserSelectionConfiguratorListElement unit, UserSelectionConfiguratorListElement im)
		{
			Unit = unit;
			Im = im;
		}

		/// <summary>
		/// Unit user selection model.
		/// </summary>
		public UserSelectionConfiguratorListElement Unit { get; private set; }

		/// <summary>
		/// Interface module user selection model.
		/// </summary>
		public UserSelectionConfiguratorListElement Im { get; private set; }
	}
}
