using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.Model
{
    /// <summary>
    ///     This class represents the structure of the <see cref="Device" /> table.
    /// </summary>
    public class SoftwareConnection
    {
        #region Contructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SoftwareConnection" /> class.
        /// </summary>
        /// <param name="connectionToCurrentDevice">
        ///     The connection to current device.
        /// </param>
        /// <param name="softwareDevice">
        ///     The software device.
        /// </param>
        /// <param name="otherConnectedDevices">
        ///     The other connected devices.
        /// </param>
        /// <param name="isDeviceEnabled">
        ///     Whether the software device is enabled.
        /// </param>
        public SoftwareConnection(Connection connectionToCurrentDevice, Device softwareDevice, IEnumerable<Device> otherConnectedDevices, bool isDeviceEnabled)
        {
            // A null connection means the software is not yet connected to the current device.
            // BaseMasterViewModel uses this to decide whether the entry is initially selected.
            ConnectionToCurrentDevice = connectionToCurrentDevice;
            SoftwareDevice = softwareDevice;
            // The sequence is stored as given, without copying, so later changes to the source are
            // visible through this property.
            OtherConnectedDevices = otherConnectedDevices;
            // The flag is fixed when the object is constructed. A change in the project needs a
            // new SoftwareConnection, which is created on refresh.
            IsDeviceEnabled = isDeviceEnabled;
        }

        #endregion Contructors

        #region Properties

        /// <summary>
        ///     Gets the connection between current device and the other device.
        /// </summary>
        /// <value>
        ///     The current device.
        /// </value>
        public Connection ConnectionToCurrentDevice { get; }

        /// <summary>
        ///     Gets a value indicating whether the software device is enabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the software device is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceEnabled { get; }

        /// <summary>
        ///     Gets the other connected device.
        /// </summary>
        /// <value>
        ///     The other connected device.
        /// </value>
        public IEnumerable<Device> OtherConnectedDevices { get; }

        /// <summary>
        /// Gets the solution graph device of the project.
        /// </summary>
        public Device SoftwareDevice { get; }

        #endregion Properties
    }
}
