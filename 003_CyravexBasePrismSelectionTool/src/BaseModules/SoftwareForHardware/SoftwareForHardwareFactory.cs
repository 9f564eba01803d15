/*
 * Builds the view model for a software-for-hardware area from a software type string and the
 * device currently selected in the state machine client. GetSoftwareContentArea accepts three type
 * strings and passes each one unchanged to Create, which looks up the device through the service
 * locator and wraps a SoftwareSelectorCore in a SoftwareForHardwareViewModel. Any other type
 * throws NotImplementedException.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware
{
    public static class SoftwareForHardwareFactory
    {
        private static ISoftwareForHardwareArea Create(string softwareSelectorType)
        {
            Device device = GetDevice();

            // The device lookup happens on every Create call, so a null result at that moment
            // throws SoftwareForHardwareException instead of building a view model without a
            // device.
            if (device == null)
            {
                throw new SoftwareForHardwareException("device not found");
            }

            return new SoftwareForHardwareViewModel(new SoftwareSelectorCore(softwareSelectorType, device));
        }


        public static Device GetDevice()
        {
            return ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>().GetSelectedDevice();
        }
        
        public static ISoftwareForHardwareArea GetSoftwareContentArea(string softwareType)
        {
            // Only these three exact, case-sensitive strings are accepted.
            switch (softwareType)
            {
                case "EngineeringSoftware":
                    return Create("EngineeringSoftware");
                case "RuntimeSoftware":
                    return Create("RuntimeSoftware");
                case "AutomationSoftware":
                    return Create("AutomationSoftware");
                default:
                    throw new NotImplementedException("This software is not supported.");
            }
        }
    }
}
