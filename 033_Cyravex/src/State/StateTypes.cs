namespace Cyravex.State
{
	/// <summary>
	/// Defines some type names of an state.
	/// </summary>
	public struct StateTypes
	{
		#region Fields

		/// <summary>
		/// Each constant's value equals its own field name.
		/// </summary>
		public const string FinalState = "FinalState";

		public const string InitialState = "InitialState";

		public const string KeyValuesState = "KeyValuesState";

		public const string State = "State";

		public const string ValuesState = "ValuesState";

		#endregion
	}
}
