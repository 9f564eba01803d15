namespace Cyravex.Business.Rules
{
    /// <summary>
    /// Provides the available rule type identifiers as string constants. This class can be used to
    /// make sure that the proper rule type identifier is used.
    /// </summary>
    public class RuleTypes
    {
        /// <summary>
        /// These values are compared as strings, so their spelling and casing must stay exactly as
        /// they are.
        /// </summary>
        public const string Auto = "Auto";
        public const string Error = "Error";
        public const string Info = "Info";
        public const string Warning = "Warning";
    }
}
