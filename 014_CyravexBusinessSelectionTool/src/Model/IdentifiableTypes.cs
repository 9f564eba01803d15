namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Type-name strings; each value equals its member name, so the strings and names must change
	/// together.
	/// </summary>
	public struct IdentifiableTypes
	{
		/// <summary>
		/// Accessory
		/// </summary>
		public const string Accessory = "Accessory";

		/// <summary>
		/// Antenna
		/// </summary>
		public const string Antenna = "Antenna";
		/// <summary>
		/// Article
		/// </summary>
		public const string Article = "Article";
		/// <summary>
		/// ArticleContainer
		/// </summary>
		public const string ArticleContainer = "ArticleContainer";
		/// <summary>
		/// BooleanOption
		/// </summary>
		public const string BooleanOption = "BooleanOption";
		/// <summary>
		/// Cable
		/// </summary>
		public const string Cable = "Cable";
		/// <summary>
		/// ConfigurationOption
		/// </summary>
		public const string ConfigurationOption = "ConfigurationOption";
		/// <summary>
		/// ConfigurationOptionContainer
		/// </summary>
		public const string ConfigurationOptionContainer = "ConfigurationOptionContainer";
		/// <summary>
		/// Connection
		/// </summary>
		public const string Connection = "Connection";
		/// <summary>
		/// Connector
		/// </summary>
		public const string Connector = "Connector";
		/// <summary>
		/// Device
		/// </summary>
		public const string Device = "Device";
		/// <summary>
		/// DeviceFamily
		/// </summary>
		public const string DeviceFamily = "DeviceFamily";

		/// <summary>
		/// The Folder in the Logical Structure
		/// </summary>
		public const string Folder = "Folder";

		/// <summary>
		/// DeviceType
		/// </summary>
		public const string DeviceType = "DeviceType";
		/// <summary>
		/// ListOption
		/// </summary>
		public const string ListOption = "ListOption";

		/// <summary>
		/// LogicalConnection and PhysicalConnection are separate names from Connection.
		/// </summary>
		public const string LogicalConnection = "LogicalConnection";

		/// <summary>
		/// Module
		/// </summary>
		public const string Module = "Module";

		/// <summary>
		/// Network
		/// </summary>
		public const string Network = "Network";

		/// <summary>
		/// NetworkInterface
		/// </summary>
		public const string NetworkInterface = "NetworkInterface";

		/// <summary>
		/// NetworkPort
		/// </summary>
		public const string NetworkPort = "NetworkPort";

		/// <summary>
		/// OrderDeltaGraph
		/// </summary>
		public const string OrderDelta = "OrderDelta";

		public const string PhysicalConnection = "PhysicalConnection";

		/// <summary>
		/// Plug
		/// </summary>
		public const string Plug = "Plug";

		/// <summary>
		/// Port
		/// </summary>
		public const string Port = "Port";

		/// <summary>
		/// Project
		/// </summary>
		public const string Project = "Project";

		/// <summary>
		/// Rack
		/// </summary>
		public const string Rack = "Rack";

		/// <summary>
		/// SearchOption
		/// </summary>
		public const string SearchOption = "SearchOption";
		/// <summary>
		/// SelectionCategory
		/// </summary>
		public const string SelectionCategory = "SelectionCategory";
		/// <summary>
		/// SelectionGroup
		/// </summary>
		public const string SelectionGroup = "SelectionGroup";

		/// <summary>
		/// Slot
		/// </summary>
		public const string Slot = "Slot";

		/// <summary>
		/// Solution
		/// </summary>
		public const string Solution = "Solution";

		/// <summary>
		/// SpinnerOption
		/// </summary>
		public const string SpinnerOption = "SpinnerOption";

		/// <summary>
		/// WirelessLan
		/// </summary>
		public const string WirelessLan = "WirelessLan";
	}
}
