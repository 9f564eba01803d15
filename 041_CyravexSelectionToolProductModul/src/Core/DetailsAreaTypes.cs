namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Tabs of the details area of the configurator, in the order MasterConfiguratorViewModel builds them.
    /// </summary>
    public enum DetailsAreaTypes
    {
        ArticleSummary,
        ArticleProperties,
        CheckArea
    }
}
