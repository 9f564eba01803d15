namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Deating rule for industrial controls
    /// </summary>
    public class DeratingRule : DeratingBaseRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeratingRule"/> class.
        /// </summary>
        public DeratingRule()
        {
            // Every check comes from DeratingBaseRule; this class only sets the severity and the
            // derating type key.
            RuleType = "Error";
        }

        /// <summary>
        /// Gets the derating type.
        /// </summary>
        /// <value>
        /// The derating type.
        /// </value>
        protected override string DeratingType
        {
            // This key selects which derating data the base rule applies.
            get { return "x"; }
        }
    }
}
