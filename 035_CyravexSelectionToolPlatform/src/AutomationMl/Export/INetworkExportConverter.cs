/*
 * Parameterless contract for adding network items; it returns nothing.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Export
{
    internal interface INetworkExportConverter
    {
        void AddItems();
    }
}
