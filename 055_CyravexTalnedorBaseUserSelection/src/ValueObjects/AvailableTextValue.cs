/*
 * Immutable pairing of a text with a flag for showing a conflict.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects {
	public class AvailableTextValue {
		public AvailableTextValue(string text, bool showConflict) {
			ShowConflict = showConflict;
			Text = text;
		}

		public string Text { get; }
		public bool ShowConflict { get; }
	}
}
