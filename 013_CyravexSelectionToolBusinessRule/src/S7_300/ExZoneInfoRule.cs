/*
 * Restricts the inherited ExZone info check to devices whose DeviceTypeId is S7_300, and only
 * after the base When condition has passed.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Regel überprüft, ob man eine ExZone verwenden muss.
    /// </summary>
    public class ExZoneInfoRule : BaseExZoneInfoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
    }
}
