namespace Cyravex.Base.Prism.SelectionTool.Helper.PlacementService
{
    /// <summary>
    /// A device that is placed inside a <see cref="Group"/>.
    /// </summary>
    internal class PlaceableDevice
    {
    }
}
