using Cyravex.SelectionTool.Business.Rules.Base;


using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	/// <summary>
	///   Liefert <c>true</c> wenn farbig hinterleuchtete Module in einem der Racks selected sind,
	/// Ansonsten <c>false</c>.
	/// </summary>
	public class ColorSelectableInfoRule : BaseColorSelectableInfoRule {
		#region Overrides of BaseSelectionRuleBase

		/// <summary>
		/// Only ComfortPanelPro devices are checked; the colour check itself is done in the base
		/// class.
		/// </summary>
		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d=>("ComfortPanelPro" == d.DeviceTypeId));
		}

		#endregion Overrides of BaseSelectionRuleBase
	}
}
