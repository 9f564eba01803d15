using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXP200.Auto
{
	/// <summary>
	/// Automatically adds a 24 V Voltage interface module, if necessary.
	/// </summary>
	public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
	{
		/// <summary>
		/// Adds new facts as action
		/// </summary>
		public override void Then()
		{
			base.Then();

			MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
		}

		/// <summary>
		/// Conditions this instance
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			if (base.When())
			{
				// The result is ignored; When always returns true so the done fact is always set.
				IterateDevices(device => device.DeviceTypeId == DeviceTypes.IndustrialCommunication.ScalanceXP200);
			}

			return true;
		}
	}
}
