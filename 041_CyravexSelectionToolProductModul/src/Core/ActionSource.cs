namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Area whose context menu raised a ContextMenuAction.
    /// </summary>
    public enum ActionSource
    {
        ArticleSummary,
        Catalog,
        Rack,
        Slot,
        UnplugArticle
    }
}
