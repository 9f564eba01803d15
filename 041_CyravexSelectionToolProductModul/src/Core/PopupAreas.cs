namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Screen areas of PopupManagerViewModel in which a popup is shown.
    /// </summary>
    public enum PopupAreas
    {
        Full,
        Center,
        Right,
        TopRight,
        BottomRight,
        Complete
    }
}
