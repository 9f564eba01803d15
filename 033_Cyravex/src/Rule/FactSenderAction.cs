namespace Cyravex.Rule
{
    /// <summary>
    /// Represents an action of an fact sender.
    /// </summary>
    public enum FactSenderAction
    {
        /// <summary>
        /// Inserts the sent fact.
        /// </summary>
        Insert,

        /// <summary>
        /// Removes the sent fact.
        /// </summary>
        Remove,

        /// <summary>
        /// Updates the sent fact.
        /// </summary>
        Update
    }
}
