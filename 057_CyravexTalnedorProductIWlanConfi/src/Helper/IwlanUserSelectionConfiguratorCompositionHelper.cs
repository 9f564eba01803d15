using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    /// <summary>
    /// Beinhaltet die Erstellungsmethode für alle UserSelectionConfiguratorModel-Elemente, die von der basis-Erstellungsmethode abweichen.
    /// </summary>
    public static class IwlanUserSelectionConfiguratorCompositionHelper
    {
        /// <summary>
        /// Erstellt eine neue Kabeloption.
        /// </summary>
        /// <param name="model">Das Model selbst.</param>
        /// <param name="name">Der name der neuen Komponente.</param>
        /// <param name="parent">Der parent des Knotens.</param>
        /// <param name="modelInitializer">Der Initialisierer des Models.</param>
        public static IwlanUserSelectionConfiguratorCableOption AddCableOption(IGraph model,
            string name,
            UserSelectionConfiguratorComposition parent,
            IModelInitializer modelInitializer,
            string predecessorName,
            string successorName,
            bool isRequired = false)
        {
            // IsRequired is set before the node is added to the graph, so the option already
            // carries it when it becomes part of the model.
            var route = new IwlanUserSelectionConfiguratorCableOption { IsRequired = isRequired };

            SetPropertiesAndAdd(model, name, parent, route);

            // The selection is cleared only after the node is in the graph and has its name and
            // tree id, which is why this comes after SetPropertiesAndAdd.
            modelInitializer.ClearSelection(model, route);

            // Predecessor and successor are stored only as names. They are not checked here
            // against any existing option.
            route.PredecessorOptionName = predecessorName;
            route.SuccessorOptionName = successorName;

            return route;
        }

        private static void SetPropertiesAndAdd(IGraph graph, string name, UserSelectionConfiguratorComposition parent,
            UserSelectionConfiguratorBusinessObject element)
        {
            // The name and tree id are set before AddNode, so the node already has its identity
            // when it is inserted under the parent.
            UserSelectionConfiguratorHelper.SetNameAndTreeId(name, parent, element);

            UserSelectionConfiguratorHelper.AddNode(graph, parent, element);
        }
    }
}
