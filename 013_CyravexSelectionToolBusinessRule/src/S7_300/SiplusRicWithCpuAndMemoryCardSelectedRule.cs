using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
	/// <summary>
	/// Regel überprüft, ob man ein Speichermodul für das S7-300 Rail Controller System benötigt.
	/// </summary>
	public class SiplusRicWithCpuAndMemoryCardSelectedRule : BaseSiplusRicWithCpuAndMemoryCardSelectedRule
	{
		/// <summary>
		/// The memory card check of the base class runs only for S7_300 devices.
		/// </summary>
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
