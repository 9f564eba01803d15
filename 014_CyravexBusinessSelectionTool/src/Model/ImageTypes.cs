/*
 * The kinds of image the selection tool distinguishes, from file formats to network views and a
 * report logo. Members without an initializer count up from Normal at 0, so Mdc is 1 and Power is
 * 80. Inserting or reordering a member shifts every later implicit value, which changes any
 * integer that was stored or compared.
 */
namespace Cyravex.Business.SelectionTool.Model
{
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
		AdvancedNetworkMap,
		All,
		Antenna,
		AntennaMimo,
		AntennaMimo3T3R,
		ArticleImage,
		BITMAP,
		Color,
		CropAndFrame,
		CrossSection,
		DIMENSION_DRAWING,
		DXF,
		Dc24VoltAtRack,
		Dc24VoltImage,
		Default,
		Device,
		DeviceFamily,
		DeviceView,
		Dynamic,
		Eplan,
		FrontalOverview,
		Graphic,
		Hardware,
		HardwareAttachment,
		Image,
		IpModuleImage,
		JpgMasterData,
		Marked,
		MiniOverView,
		Module,
		NetworkConfiguratorDc24Volt,
		NetworkConfiguratorLogical,
		NetworkConfiguratorPhysical,
		NetworkMap,
		NetworkModuleAtRack,
		NetworkModuleImage,
		NetworkPortAtRack,
		PDF,
		PhysicalPorts,
		Ports,
		Product,
		RackView,
		SITOP,
		SYSTEM_ARRANGEMENT,
		SchemaView,
		Side,
		SmallDevice,
		SolutionImageHigh,
		SolutionImageLow,
		Standard,
		Symbol,
		Undefined,
		Unknown,
		UseDefaultImage,
		WLANAcessPointAntenna2,
		WLANAcessPointAntenna3,
		CatalogItem,
		Logical,
		LogicalGraphic,
		PhysicalGraphic,
		Power,
		/// <summary>
		/// The explicit values leave a gap after Power (80). NetworkDevice and Kein therefore keep
		/// 800 and 999 when members are added before them.
		/// </summary>
		NetworkDevice = 800,
		Kein = 999
	}
}
