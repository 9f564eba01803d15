using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    /// <summary>
    /// Plugin that supplies a DeviceFactory for the device types listed in SupportedDeviceTypes.
    /// GetDeviceFactory is meant for those types only.
    /// </summary>
    public interface IDeviceFactoryPlugin
    {
        #region public properties

        /// <summary>
        /// Gets the supported device types.
        /// </summary>
        /// <value>The supported device types.</value>
        IEnumerable<string> SupportedDeviceTypes { get; }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the device factory.
        /// </summary>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <returns></returns>
        DeviceFactory GetDeviceFactory(ISolutionGraph solutionGraph , string deviceType);

        #endregion
    }
}
