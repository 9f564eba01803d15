/*
 * Records the context in which business rules ran for a software device: the project, the hardware
 * and software devices, the device type string, the action and the connection type. All of these
 * are fixed at construction.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
	/// <summary>
	/// Holds meta data about the device for which the business rules were executed.
	/// </summary>
	public class SoftwareDeviceMetaInfos
	{
		public SoftwareDeviceMetaInfos(Project project, Device hardwareDevice, string softwareDeviceType, Device softwareDevice, Actions action, string connectionType, string mlfb = null)
		{
			Project = project;
			HardwareDevice = hardwareDevice;
			SoftwareDevice = softwareDevice;
			SoftwareDeviceType = softwareDeviceType;
			Action = action;
			ConnectionType = connectionType;
			Mlfb = mlfb;
		}

		public Actions Action { get; }

		public string ConnectionType { get; }

		/// <summary>
		/// Only settable property, so the optional article number can be given later; it is null
		/// when the constructor argument is omitted.
		/// </summary>
		public string Mlfb { get; set; }

		public Device HardwareDevice { get; }

		public Project Project { get; }

		public Device SoftwareDevice { get; }

		public string SoftwareDeviceType { get; }
		public enum Actions
		{
			Add,
			Remove,
			Installed,
			Create,
			Connect,
			Disconnect
		}
	}
}
