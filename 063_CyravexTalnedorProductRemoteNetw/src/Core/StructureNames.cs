namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core
{
	/// <summary>
	/// Holds the name of the user selection structure. This is used for the UI-auto-mapping.
	/// </summary>
	public struct StructureNames
	{
		/// <summary>
		/// Root for auto generation. No StatusMessage-Button will be generated.
		/// </summary>
		public const string RootName = "RemoteNetworksConfigurator";

		/// <summary>
		/// Structure item names of NetworkPage.
		/// </summary>
		public struct NetworksPage
		{
			/// <summary>
			/// The networks item of the page.
			/// </summary>
			public const string Networks = "Networks";

			/// <summary>
			/// A list of NetworkUnits.
			/// </summary>
			public const string NetworksUnits = "NetworksUnits";

			/// <summary>
			/// VpnExceeded option for information window display. If true an information window is displayed for the remote networks amount and the sinema amount.
			/// </summary>
			public const string VpnExceeded = "VpnExceeded";
		}

		/// <summary>
		/// Structure item names of SystemPage.
		/// </summary>
		public struct SystemPage
		{
			/// <summary>
			/// A list of settings options like RemoteNetwork, Network object.
			/// </summary>
			public const string System = "System";

			/// <summary>
			/// Enum option with the values Sinema/Scalance.
			/// </summary>
			public const string RemoteNetworks = "RemoteNetworks";

			/// <summary>
			/// MLFBs for all remote networks.
			/// </summary>
			public const string ConnectionType = "RemoteNetworksType";

			/// <summary>
			/// A list of SinemaUnits.
			/// </summary>
			public const string SinemaProductUnits = "SinemaProductUnits";
		}

		/// <summary>
		/// Structure item names of ResultPage.
		/// </summary>
		public struct ResultPage
		{
			/// <summary>
			/// Holds the result items that displays the product list.
			/// </summary>
			public const string Result = "Result";
		}

		/// <summary>
		/// Structure item names of SinemaConnectUnit.
		/// </summary>
		public struct SinemaConnectUnit
		{
			/// <summary>
			/// Holds the UnitFactor option. This is used to define how many items of the product amount is available for Remote Networks.
			/// </summary>
			public const string UnitFactor = "UnitFactor";

			/// <summary>
			/// Holds the UnitProducts option. This is necessary for the calculation for the available amount of products.
			/// </summary>
			public const string UnitProducts = "UnitProducts";
		}

		/// <summary>
		/// Structure item names of NetworkUnit.
		/// </summary>
		public struct NetworkUnit
		{
			/// <summary>
			/// Optional custom name.
			/// </summary>
			public const string UnitName = "UnitName";

			/// <summary>
			/// Filter to choose Unit based on connection method.
			/// </summary>
			public const string Connection = "Connection";

			/// <summary>
			/// Filter to choose Unit based on data transmission standard.
			/// </summary>
			public const string DataTransmission = "DataTransmission";

			/// <summary>
			/// Filter to choose Unit based on serial/ethernt/wifi interface.
			/// </summary>
			public const string Device = "Device";

			/// <summary>
			/// Option to use the unit for available VPNs.
			/// </summary>
			public const string UnitFactor = "UnitFactor";

			/// <summary>
			/// Option to display an information text that the network unit needs a platform box.
			/// </summary>
			public const string NeedSinemaPlatform = "NeedSinemaPlatform";

			/// <summary>
			/// List of AntennaAccessoriesUnits.
			/// </summary>
			public const string AntennaAccessories = "AntennaAccessories";

			/// <summary>
			/// List of optional accessoires.
			/// </summary>
			public const string Accessories = "Accessories";
		}

		/// <summary>
		/// Structure item names of NetworkUnitAccessorieItem.
		/// </summary>
		public struct AccessoriesItem
		{
			/// <summary>
			/// The mlfb to set as accessory for the selected RemoteNetworkUnit.
			/// </summary>
			public const string AccessoryMlfb = "AccessoryMlfb";

			/// <summary>
			/// Option to set the accessory as available for summary.
			/// </summary>
			public const string Enabled = "Enabled";

			/// <summary>
			/// Option to set if this accessory is ordered.
			/// </summary>
			public const string Ordered = "Ordered";
		}

		/// <summary>
		/// Structure item names of AntennaAccessoriesUnit.
		/// </summary>
		public struct AntennaAccessoriesUnit
		{
			/// <summary>
			/// The mlfb for this antenna part.
			/// </summary>
			public const string UnitMlfb = "UnitMlfb";

			/// <summary>
			/// The amout of antair modules.
			/// </summary>
			public const string UnitFactor = "UnitFactor";

			/// <summary>
			/// A collection of accessories belonging to this antenna unit.
			/// </summary>
			public const string UnitAccessories = "UnitAccessories";
		}

		/// <summary>
		/// Structure item names of AntennaAccessoriesItem.
		/// </summary>
		public struct AntennaAccessoriesItem
		{ 
			/// <summary>
			/// The available accessories.
			/// </summary>
			public const string AccessoryMlfb = "AccessoryMlfb";
		}
	}
}
