/*
 * Announces that a device type was selected, together with the project it was selected in.
 */
using Cyravex.Business.SelectionTool.Model;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class DeviceTypeSelectedMessage : IdentifiableSelectedMessage
    {
        public DeviceTypeSelectedMessage(object sender, DeviceType deviceType, Project project) : base(sender, deviceType)
        {
            // The project is kept in its own field and is not one of the Identifiables.
            _project = project;
        }

        private readonly Project _project;

        public Project Project { get { return _project; } }
        /// <summary>
        /// Reads the first identifiable with an as-cast, so it returns null if that entry is not a
        /// DeviceType.
        /// </summary>
        public DeviceType DeviceType { get { return Identifiables.First() as DeviceType; } }
    }
}
