using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto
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
			// The supply module is added only after missing racks are created and rack types and
			// slots are set, so it lands in a complete rack layout.
			if (!IsDone<NotExistsRackAutoRule>())
			{
				return false;
			}

			if (!IsDone<SetRackInfoAutoRule>())
			{
				return false;
			}

			if (base.When())
			{
				// The result of IterateDevices is not used; When returns true anyway so that Then
				// runs and marks the rule done.
				IterateDevices(device => device.DeviceTypeId == DeviceTypes.IndustrialCommunication.ScalanceX500);
			}

			return true;
		}
	}
}
