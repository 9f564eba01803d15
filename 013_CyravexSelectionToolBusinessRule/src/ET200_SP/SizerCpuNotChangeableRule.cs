/*
 * Applies the behaviour of BaseSizerNotChangeableRule only to ET200_SP devices. When() returns
 * false unless the base When() succeeds and IterateDevices finds an ET200_SP device.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class SizerCpuNotChangeableRule : BaseSizerNotChangeableRule
    {
        public override bool When()
        {
            if (base.When())
            {
                return IterateDevices(d =>
                                      {
                                          return "ET200_SP" == d.DeviceTypeId;
                                      });
            }

            return false;
        }
    }
}
