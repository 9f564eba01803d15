/*
 * Applies the unplugged-module check inherited from BaseUnpluggedModulesInDeviceRule to
 * Siplus_Hcs4200 devices only and reports findings at Warning severity.
 */
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft, ob das gegebene Gerät nicht angeschlossene Module besitzt.
    /// </summary>
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = RuleTypes.Warning;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The base When must succeed before the device type filter is applied.
            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
