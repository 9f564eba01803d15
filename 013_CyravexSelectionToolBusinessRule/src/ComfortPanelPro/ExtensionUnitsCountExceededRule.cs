using Cyravex.SelectionTool.Business.Rules.Base;


using Cyravex.Rule;


namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro {
	/// <summary>
	///   Prfuefe ob die maximale Anzahl der Erweitngsracks nicht ueberschritten wird
	/// </summary>
	public class ExtensionUnitsCountExceededRule : BaseRackCountExceededRule {
		/// <summary>
		/// Error rule: more extension racks than MaxRackCount gives a violation.
		/// </summary>
		public ExtensionUnitsCountExceededRule() {
			RuleType = "Error";
		}
		/// <summary>
		///   Liefert <c>true</c> wenn die Regel gueltig ist und die Ueberpruefung auf die Devices, Physical Units
		///   und Networks aufgerufen werden kann ansonsten <c>false</c>.
		/// </summary>
		public override bool When() {
			if (!base.When()) {
				return (false);
			}

			return IterateDevices(d => ("ComfortPanelPro" == d.DeviceTypeId));
		}

		#region Überschreibungen von BaseRuleBase

		/// <summary>
		///   Liefert die maximale Anzahl der Racks zurueck.
		/// </summary>
		protected override int MaxRackCount {
			get {
				// Limit of 2 racks per ComfortPanelPro device, as checked by
				// BaseRackCountExceededRule.
				return 2;
			}
		}
		#endregion Überschreibungen von BaseRuleBase
	}
}
