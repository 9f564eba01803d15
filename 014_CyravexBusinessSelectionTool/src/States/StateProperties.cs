/*
 * Groups string constants under a struct so callers share one spelling of each state property
 * name; every constant's value equals its identifier.
 */
namespace Cyravex.Business.SelectionTool.States {
	public struct StateProperties {
		public const string Accessory = "Accessory";
		public const string Accessories = "Accessories";
		public const string CatalogItem = "CatalogItem";
		public const string Device = "Device";
		public const string Devices = "Devices";
		public const string DeviceFamily = "DeviceFamily";
		public const string DeviceType = "DeviceType";
		public const string Modules = "Modules";
		public const string PlantConfigurations = "PlantConfigurations";
		/// <summary>
		/// Singular and plural names, such as Project and Projects, are separate constants with
		/// distinct values.
		/// </summary>
		public const string Project = "Project";
		public const string Projects = "Projects";
		public const string Racks = "Racks";
		public const string Slots = "Slots";
		public const string Solution = "Solution";
		public const string Solutions = "Solutions";
	}
}
