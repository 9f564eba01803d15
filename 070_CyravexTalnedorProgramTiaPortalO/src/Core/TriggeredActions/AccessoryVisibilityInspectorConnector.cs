/*
 * Pairs an accessory option name with the VisibilityInspector that resolves that option in the
 * model and decides whether it is displayed; both values are fixed at construction.
 */
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    internal class AccessoryVisibilityInspectorConnector
    {
        public AccessoryVisibilityInspectorConnector(string accessoryOptionName, VisibilityInspector inspector)
        {
            AccessoryOptionName = accessoryOptionName;
            Inspector = inspector;
        }

        public string AccessoryOptionName { get; }

        public VisibilityInspector Inspector { get; }
    }
}
