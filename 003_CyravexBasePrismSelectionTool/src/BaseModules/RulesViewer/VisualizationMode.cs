namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
    /// <summary>
    /// OnlyIcon is listed first, so it is the value of default(VisualizationMode).
    /// </summary>
    public enum VisualizationMode
    {
        OnlyIcon,
        IconWithText,
        IconWithTextTile,
        DeviceRules,

        /// <summary>
        /// Shows the rules in make-and-break mode.
        /// </summary>
        MakeAndBreak
    }
}
