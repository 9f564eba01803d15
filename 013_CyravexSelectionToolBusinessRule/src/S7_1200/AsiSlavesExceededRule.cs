/*
 * Restricts the inherited ASI slave limit check to S7_1200 devices: the base condition must hold
 * first, then IterateDevices runs with a DeviceTypeId filter.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Logger = Cyravex.Logging.Logger;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
	public class AsiSlavesExceededRule : BaseAsiSlavesExceededRule
	{
        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_1200" == d.DeviceTypeId);
        }
    }
}
