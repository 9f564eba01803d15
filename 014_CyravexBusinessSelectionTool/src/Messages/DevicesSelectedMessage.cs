/*
 * Announces the selection of one or more devices, exposing them as typed views over the base
 * Identifiables.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class DevicesSelectedMessage : IdentifiableSelectedMessage
    {
        public DevicesSelectedMessage(object sender, Device device) : base(sender, device) {}

        public DevicesSelectedMessage(object sender, IEnumerable<Device> devices) : base(sender, devices) {}

        /// <summary>
        /// First entry via an as-cast, so null when it is not a Device.
        /// </summary>
        public Device Device { get { return Identifiables.First() as Device; } }
        /// <summary>
        /// OfType skips null and non-Device entries.
        /// </summary>
        public IEnumerable<Device> Devices { get { return Identifiables.OfType<Device>(); } }
    }
}
