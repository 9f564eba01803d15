/*
 * Ten type name strings used for transitions, each string equal to its field name; state names
 * such as KeyValuesState are kept in StateTypes.
 */
namespace Cyravex.State
{
	/// <summary>
	/// Defines some type names for transition types.
	/// </summary>
	public struct TransitionTypes
	{
		#region Fields

		public const string ActionNullTransition = "ActionNullTransition";

		public const string ActionTransition = "ActionTransition";

		public const string ActiveTransition = "ActiveTransition";

		/// <summary>
		/// This name and TriggerInputKeyValuesState end in State but are listed with the transition
		/// names.
		/// </summary>
		public const string InputKeyValuesState = "InputKeyValuesState";

		public const string KeyValuesTransition = "KeyValuesTransition";

		public const string MessageTransition = "MessageTransition";

		public const string NullTransition = "NullTransition";

		public const string TriggerInputKeyValuesState = "TriggerInputKeyValuesState";

		public const string TriggerTransition = "TriggerTransition";

		public const string ValuesTransition = "ValuesTransition";

		#endregion
	}
}
