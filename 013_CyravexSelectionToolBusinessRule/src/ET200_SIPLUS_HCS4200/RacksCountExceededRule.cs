using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Man kann in das Gerät nur max. 2 Racks stecken 
    /// </summary>
    public class RacksCountExceededRule : PureBaseDeviceRule
    {
        public RacksCountExceededRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            
            // Up to two racks are accepted; a third one is an error.
            if (DeviceHelper.GetRacks(deviceGraph, device).Count() <= 2)
            {
                return;
            }

            //Regel verletzt
            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Object = device,
                Rule = this
            });

            // The device is retracted so that later rules do not check a device with too many
            // racks.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
