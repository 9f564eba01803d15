/*
 * Builds the configurator tree inside a graph. AddRoot creates the top composition. The other
 * methods each create a child node, give it a name and a dot-joined TreeId under its parent, and
 * link it with a parent edge. For lists and optional values, they also let the model initializer
 * fill in defaults. Callers need a root from AddRoot first, because every other method needs an
 * existing parent whose TreeId becomes the prefix of the new node's TreeId.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class UserSelectionConfiguratorCompositionHelper
    {
        public static UserSelectionConfiguratorComposition AddComposition(IGraph graph, string name, UserSelectionConfiguratorComposition parent)
        {
            var composition = new UserSelectionConfiguratorComposition();
            SetPropertiesAndAdd(graph, name, parent, composition);
            return composition;
        }

        public static UserSelectionConfiguratorList AddList(IGraph model, string name, UserSelectionConfiguratorComposition parent, IModelInitializer modelInitializer)
        {
            var list = new UserSelectionConfiguratorList();
            SetPropertiesAndAdd(model, name, parent, list);

            // The default count is read again on every pass, and each AddNewListElement call
            // raises list.Count by one, so a default of 3 adds three elements and leaves Count
            // three higher.
            for(int i = 0; i < modelInitializer.GetDefaultElementCount(); ++i)
            {
                UserSelectionConfiguratorListHelper.AddNewListElement(model, list, modelInitializer);
            }

            return list;
        }

        public static UserSelectionConfiguratorOptionalBool AddOptionBool(IGraph model, string name, UserSelectionConfiguratorComposition parent, IModelInitializer modelInitializer, bool isRequired = false)
        {
            var boolean = new UserSelectionConfiguratorOptionalBool();
            boolean.IsRequired = isRequired;
            SetPropertiesAndAdd(model, name, parent, boolean);
            // Runs after the node and its parent edge exist, so the initializer gets an element
            // that is already attached in the graph.
            modelInitializer.ClearSelection(model, boolean);
            return boolean;
        }

        public static UserSelectionConfiguratorOptionalDouble AddOptionDouble(IGraph model, string name, UserSelectionConfiguratorComposition parent, IModelInitializer modelInitializer, double min, double max, int decimalPlaces = 0, bool isRequired = false)
        {
            var dbl = new UserSelectionConfiguratorOptionalDouble(min, max, decimalPlaces);
            dbl.IsRequired = isRequired;
            SetPropertiesAndAdd(model, name, parent, dbl);
            modelInitializer.ClearSelection(model, dbl);
            return dbl;
        }

        public static void AddOptionInt(IGraph model, string name, UserSelectionConfiguratorComposition parent, IModelInitializer modelInitializer, int min, int max, bool isRequired = false)
        {
            var integer = new UserSelectionConfiguratorOptionalInt(min, max);
            integer.IsRequired = isRequired;
            SetPropertiesAndAdd(model, name, parent, integer);
            modelInitializer.ClearSelection(model,integer);
        }

        public static UserSelectionConfiguratorOptionalString AddOptionString(IGraph model, string name, UserSelectionConfiguratorComposition parent,IModelInitializer modelInitializer, bool isRequired = false)
        {
            var stringOption = new UserSelectionConfiguratorOptionalString();
            stringOption.IsRequired = isRequired;
            SetPropertiesAndAdd(model, name, parent, stringOption);
            modelInitializer.ClearSelection(model, stringOption);
            return stringOption;
        }

        public static UserSelectionConfiguratorComposition AddRoot(IGraph graph, string name)
        {
            // A root's TreeId is just its name, and descendants extend it: root "Cfg" with child
            // "Motor" gives "Cfg.Motor". No edge is added for the root.
            UserSelectionConfiguratorComposition composition = new UserSelectionConfiguratorComposition() { Name = name, TreeId = name };
            UserSelectionConfiguratorHelper.AddRootNode(graph, composition);
            return composition;
        }

        /// <summary>
        /// Shared by all child-adding methods. The parent must not be null, since its TreeId is
        /// read to build the child's TreeId before the node and edge are added.
        /// </summary>
        private static void SetPropertiesAndAdd(IGraph graph, string name, UserSelectionConfiguratorComposition parent, UserSelectionConfiguratorBusinessObject element)
        {
            UserSelectionConfiguratorHelper.SetNameAndTreeId(name, parent, element);
            UserSelectionConfiguratorHelper.AddNode(graph, parent, element);
        }
    }
}
