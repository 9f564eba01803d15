/*
 * When looks for any code reading or RFID device in the solution; Then collects
 * identification-system devices and splits them into code reading and RFID lists.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class UpdateIdentUserSelectionsAutoRule : BaseDeviceAutoRule
    {
        public override void Then()
        {
            var idents = SolutionGraph.GetIdentifiables<Device>()
                .Where(device => DeviceTypes.IdentificationSystems.All.Contains(device.DeviceTypeId))
                .ToList();

            var codes = idents.Where(device => device.DeviceTypeId == "CodeReadingSystems").ToList();
            var rfids = idents.Where(device => device.DeviceTypeId == "RfidSystems").ToList();    
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The check uses exact type ids, so other identification-system types alone do not
            // make this return true.
            return SolutionGraph.GetIdentifiables<Device>().Any(device => device.DeviceTypeId == "CodeReadingSystems" 
                || device.DeviceTypeId == "RfidSystems");
        }
    }
}
