/*
 * Values that the context menu handlers switch on; the unplugged articles area acts on Copy, Cut,
 * Paste, Remove, OpenOnlineSupport and ShowProperties.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Actions of the context menus, raised through ContextMenuHelper.
    /// </summary>
    public enum ContextMenuAction
    {
        ChangeAccessory,
        CloseGap,
        CompareElements,
        Copy,
        Cut,
        ExportGraphic,
        MarkRack,
        MarkSlot,
        MoveRight,
        OpenIoLinkEditor,
        OpenOnlineSupport,
        OpenSlaveEditor,
        Paste,
        PlaceElements,
        Remove,
        /// <summary>
        /// In the unplugged articles area this needs exactly one selected article and opens only
        /// for an Article passed as additional info.
        /// </summary>
        ShowProperties
    }
}
