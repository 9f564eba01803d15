using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Message that triggers a filtered QuickSearch for technologically permitted accessory devices in a hardware config. Triggered when the user requests via context menu to import additional accessory device types, which do not provide any field for the specification of a number of instances.
    /// </summary>
    public class StartHwConfigAccessoryImportTechMessage : Message
    {
        /// <summary>
        /// The project that accessory devices should be added to.
        /// </summary>
        public Project Project { get; private set; }
        /// <summary>
        /// All accessory device types that should be imported as instances in the given project.
        /// </summary>
        public IEnumerable<HwConfigImportDevice> ImportDeviceTypes { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StartHwConfigAccessoryImportTechMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="importDeviceTypes">The accessory device types to import.</param>
        /// <param name="project">The project that accessory should be added to</param>
        /// <exception cref="System.ArgumentNullException">if parameter <paramref name="project" /> is null.</exception>
        public StartHwConfigAccessoryImportTechMessage(object sender, IEnumerable<HwConfigImportDevice> importDeviceTypes, Project project) : base(sender)
        {
            // Only the project is checked; importDeviceTypes may be null.
            if (null == project)
            {
                throw new System.ArgumentNullException("project");
            }

            ImportDeviceTypes = importDeviceTypes;
            Project = project;
        }
    }
}
