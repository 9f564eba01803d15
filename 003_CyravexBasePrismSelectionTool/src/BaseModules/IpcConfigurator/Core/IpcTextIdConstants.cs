/*
 * Text ids for the Ipc configurator. They cover message and title pairs for an incomplete or
 * unknown Mlfb and for restore errors, the search watermark and tooltip, option group labels, and
 * the export clipboard texts.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core
{
  public static class IpcTextIdConstants
  {
    #region Public Fields
    public const string MlfbIncompleteMessage = "IpcConfigurator.IncompleteMlfb.Message";
    public const string MlfbIncompleteTitle = "IpcConfigurator.IncompleteMlfb.Title";
    public const string UnknownMlfbTitle = "IpcConfigurator.UnknownMlfb.Title";
    public const string UnknownMlfbMessage = "IpcConfigurator.UnknownMlfb.Message";
    public const string DifferentIpcType = "IpcConfigurator.DifferentIpcType.Message";
    public const string MlfbWatermark = "Watermark.Search.Mlfb";
    public const string SearchToolTip = "IpcConfigurator.Search.ToolTip";
    /// <summary>
    /// The prefixes differ in case ("IPC.", "Ipc.", "IpcConfigurator."), and some ids have no
    /// prefix at all, so each id must be written exactly as it is.
    /// </summary>
    public const string FixIpcContentGroup = "IPC.Option.FixIpcContent";
    public const string BasicEquipmentTextId = "BasicEquipment";
    /// <summary>
    /// The no-price-group text uses two separate ids, Front and Tail, and the factor has a distinct
    /// id of its own.
    /// </summary>
    public const string IpcOptionNoPriceGroupFront = "Ipc.Option.NoPriceGroup.Front";
    public const string IpcOptionNoPriceGroupTail = "Ipc.Option.NoPriceGroup.Tail";
    public const string IpcOptionNoPriceGroupFactor = "Ipc.Option.NoPriceGroupFactor";
    public const string IpcExportClipboardText = "Ipc.Export.ClipboardText";
    public const string IpcExportClipboardTitle = "Ipc.Export.ClipboardTitle";
    public const string IpcRestoreMlfbErrorText = "Ipc.RestoreMlfb.ErrorText";
    public const string IpcRestoreMlfbErrorTitle = "Ipc.RestoreMlfb.ErrorTitle";
    #endregion Public Fields
  }
}
