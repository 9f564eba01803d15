/*
 * Keeps the behaviour inherited from BaseSiplusRicWithCpuAndMemoryCardSelectedRule and adds an
 * S7_1500 device-type check to its When.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class SiplusRicWithCpuAndMemoryCardSelectedRule : BaseSiplusRicWithCpuAndMemoryCardSelectedRule
	{
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return
				IterateDevices(delegate(Device d)
				{
					return "S7_1500" == d.DeviceTypeId
					;
				});
		}
	}
}
