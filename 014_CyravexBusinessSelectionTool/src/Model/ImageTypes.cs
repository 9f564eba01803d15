namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Normal to NetworkMdc count up from 0; NetworkDevice 800 and Kein 999 are fixed, so inserting
	/// a member only shifts the ones before NetworkDevice.
	/// </summary>
	public enum ImageTypes
	{
		/// <summary>
		/// normales Bild
		/// </summary>
		Normal,
		Mdc,
		Potential,
		Empty,
		Xaml,
		Icon,
		EmptySlot,
		Catalog,
		Direct,
		NetworkLogical,
		NetworkTopological,
		NetworkDc24,
		AntennaDouble,
		AntennaTriple,
		Thumbnail,
		NetworkMdc,
		LogicalParallel,
		PhysicalParallel,
		Dc24VoltParallel,
		/// <summary>
		/// Logo shown on printed reports.
		/// </summary>
		Logo,
		/// <summary>
		/// Fixed value, so it keeps its number when members are added above it.
		/// </summary>
		NetworkDevice = 800,
		Kein = 999
	}
}
