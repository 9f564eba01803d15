/*
 * Result of choosing an existing device. It carries the device's name and the Device object as
 * independent settable properties, both null until set.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class SelectExistingDeviceResultTechMessage : Cyravex.Messaging.Message
    {
        public SelectExistingDeviceResultTechMessage(object sender)
            : base(sender)
        {
        }

        public string DeviceName { get; set; }
        public Device Device { get; set; }
    }
}
