/*
 * Keeps the behaviour inherited from BaseSizerNotChangeableRule and only narrows When: the base
 * condition must hold and IterateDevices must succeed for type S7_1500.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class SizerCpuNotChangeableRule : BaseSizerNotChangeableRule
	{
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return
				IterateDevices(
					delegate(Device d)
					{
						return "S7_1500" == d.DeviceTypeId
						;
					});
		}
	}
}
