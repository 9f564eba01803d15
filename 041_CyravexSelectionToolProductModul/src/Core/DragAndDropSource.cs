namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Area a drag and drop started from.
    /// </summary>
    public enum DragAndDropSource
    {
        Catalog,
        Device,
        Slot
    }
}
