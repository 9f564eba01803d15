using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500
{
	/// <summary>
	/// Checks if every slot contains a module
	/// </summary>
	public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnpluggedModulesInDeviceRule"/> class.
		/// </summary>
		public UnpluggedModulesInDeviceRule()
		{
			// An empty slot is only a warning, so it does not block the configuration the way the
			// error rules do.
			RuleType = Rules.Base.RuleTypes.Warning;
		}
		/// <summary>
		/// Evaluates if the rule should be executed
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			// The check itself comes from the base class; this subclass only limits it to
			// ScalanceX500 devices.
			return IterateDevices(d => DeviceTypes.IndustrialCommunication.ScalanceX500 == d.DeviceTypeId);
		}
	}
}
