/*
 * Holds one device's name, panel max width, failsafe flag, network type and DeviceType, set once
 * in the constructor and read through properties with private setters. The constructor's parameter
 * order is name, maxWidth, failsafe, networkType, deviceType, which differs from the order of the
 * param tags, so callers must pass networkType before deviceType.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object with device information.
	/// </summary>
	internal class DeviceInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceInfo" /> class.
		/// </summary>
		/// <param name="name">Device name.</param>
		/// <param name="maxWidth">Max width of the panel.</param>
		/// <param name="failsafe">Device failsafe availability.</param>
		/// <param name="deviceType">Device type definition.</param>
		/// <param name="networkType">Device network type.</param>
		public DeviceInfo(string name, double maxWidth, bool failsafe, string networkType, DeviceType deviceType)
		{
			// No argument is validated: a null name or network type, or a zero or negative width,
			// is kept as given.
			DeviceType = deviceType;
			Name = name;
			MaxWidth = maxWidth;
			Failsafe = failsafe;
			NetworkType = networkType;
		}

		/// <summary>
		/// Gets the type of the device.
		/// </summary>
		public DeviceType DeviceType { get; private set; }

		/// <summary>
		/// Gets the failsafe availability.
		/// </summary>
		public bool Failsafe { get; private set; }

		/// <summary>
		/// Gets the max width of the device panel.
		/// </summary>
		public double MaxWidth { get; private set; }

		/// <summary>
		/// Gets the name of the device.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the network type.
		/// </summary>
		public string NetworkType { get; private set; }
	}
}
