/*
 * Applies the shared Ex-zone info rule only to devices whose DeviceTypeId is "ET200_M".
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class ExZoneInfoRule : Base.BaseExZoneInfoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
