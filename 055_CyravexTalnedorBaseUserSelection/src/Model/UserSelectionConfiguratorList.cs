/*
 * Configurator object whose element count is kept as an invariant-culture string entry in
 * Properties.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model {
	public class UserSelectionConfiguratorList : UserSelectionConfiguratorBusinessObject {
		private const string CountPropertyKey = "Count";

		public int Count {
			get {
				object value;
				// A missing entry or unreadable text gives 0.
				return Properties.TryGetValue(CountPropertyKey, out value) ? StringToInt((string)value) : 0;
			}
			set {
				Properties[CountPropertyKey] = IntToString(value);
			}
		}
	}
}
