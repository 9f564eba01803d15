/*
 * Holds the fixed option lists for the energy transformer selector. Enable and secondary-current
 * choices are stored as key strings. Secondary cable diameters are stored as number strings.
 */
using System.Globalization;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core
{
	internal struct ConstantLists
	{
		public static readonly string[] EnergyTransformerEnableValues =
		{
			"EnergyTransformerSelector.EnergyTransformerEnable.Yes",
			"EnergyTransformerSelector.EnergyTransformerEnable.No"
		};

		/// <summary>
		/// Formatted with the invariant culture so each entry uses a dot, e.g. "0.75". These are
		/// the same five diameters that GetOneMeterResistance in the calculator maps to a
		/// resistance, so a new value here needs a matching branch there.
		/// </summary>
		public static readonly string[] SecondaryCableDiameterValues =
		{
			0.5.ToString(CultureInfo.InvariantCulture),
			0.75.ToString(CultureInfo.InvariantCulture),
			1.0.ToString(CultureInfo.InvariantCulture),
			1.5.ToString(CultureInfo.InvariantCulture),
			2.5.ToString(CultureInfo.InvariantCulture)
		};

		public static readonly string[] SecondaryCurrentValues =
		{
			"EnergyTransformerSelector.SecondaryCurrent.1",
			"EnergyTransformerSelector.SecondaryCurrent.5",
			"EnergyTransformerSelector.SecondaryCurrent.NoMatter"
		};
	}
}
