namespace Cyravex.Business.ValueObjects
{
    /// <summary>
    /// Represents a module that is part of a safety reaction.
    /// </summary>
    public class SafetyReactionModule
    {
        /// <summary>
        /// Creates a new safety reaction module.
        /// </summary>
        /// <param name="moduleMlfb">mlfb name of the module.</param>
        /// <param name="isCentral">whether the module is a central module.</param>
        public SafetyReactionModule(string moduleMlfb, bool isCentral)
        {
            // Stores only the identity of a module and where it sits; timing values are held by
            // SafetyReactionItem.
            ModuleMlfb = moduleMlfb;
            // This flag decides whether bus time is added to the module's reaction times.
            IsCentral = isCentral;
        }
        /// <summary>
        /// The mlfb of the safety module on the added device
        /// </summary>
        public string ModuleMlfb { get; set; }
        /// <summary>
        /// Whether the safety module is a central module.
        /// </summary>
        public bool IsCentral { get; set; }
    }
}
