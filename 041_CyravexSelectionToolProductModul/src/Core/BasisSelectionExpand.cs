namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// What the hardware catalog selects or expands first for a device type.
    /// </summary>
    public enum BasisSelectionExpand
    {
        ExpandFirstFolders,
        SelectFirstArticle
    }
}
