namespace Cyravex.SelectionTool.Business.Rules.Et200M.Constants
{
    /// <summary>
    /// Values of the ET200M device property "Failsafe".
    /// </summary>
    public static class FailsafeLevelsEt200M
    {
        /// <summary>
        /// The device runs standard modules only.
        /// </summary>
        public const string Standard = "Standard";
    }
}
