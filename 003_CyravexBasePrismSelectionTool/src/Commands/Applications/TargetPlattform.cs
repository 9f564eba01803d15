namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public enum TargetPlattform
    {
        /// <summary>
        /// Where a project is opened from or saved to.
        /// </summary>
        UserSelection,
        Cloud,
        Local,

        /// <summary>
        /// No platform is preferred.
        /// </summary>
        Unknown
    }
}
