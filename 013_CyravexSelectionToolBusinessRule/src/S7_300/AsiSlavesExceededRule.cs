using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
	/// <summary>
	/// Regel überprüft, ob die Anzahl der AS-i-Module das ASi-Mastermodul überschreiten.
	/// </summary>
	public class AsiSlavesExceededRule : BaseAsiSlavesExceededRule
	{
		/// <summary>
		/// Restricts the base AS-i check to S7_300 devices.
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
