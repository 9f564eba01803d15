using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;
using System.Collections.Generic;


namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Core
{
    /// <summary>
    /// A plugin that is added to the application during bootstrapping.
    /// </summary>
    public interface INetworkConfiguratorPlugin
    {
        /// <summary>
        /// Adds the given elements to the selection.
        /// </summary>
        /// <param name="current">The current selection.</param>
        /// <param name="toAdd">The "element1.to.element2"-combinations to be added to the selection.</param>
        /// <returns>A new selection.</returns>
        Selection AddToSelection(Selection current, IEnumerable<string> toAdd);

        /// <summary>
        /// Clears the selection.
        /// </summary>
        /// <param name="current">The current selection.</param>
        /// <returns>A new selection.</returns>
        Selection ClearSelection(Selection current);

        /// <summary>
        /// Creates a NetworkComponentViewModel to map the given business object to a visualization.
        /// </summary>
        NetworkComponentViewModel CreateViewModel(GraphElement component);

        /// <summary>
        /// Gets all components handled by this plugin.
        /// </summary>
        IEnumerable<GraphElement> GetComponents();

        /// <summary>
        /// Returns the horizontal position of the component in the graph view.
        /// </summary>
        double GetX(GraphElement component);

        /// <summary>
        /// Returns the vertical position of the component in the graph view.
        /// </summary>
        double GetY(GraphElement component);

        /// <summary>
        /// Returns the third coordinate, read alongside GetX and GetY for the same component.
        /// </summary>
        double GetZ(GraphElement component);

        /// <summary>
        /// Decides whether a newly added business object concerns this plugin; objects for which it
        /// returns false are left to other plugins.
        /// </summary>
        bool IsRelevantAdd(GraphElement businessObject);

        /// <summary>
        /// Is the change of this property relevant for this plugin?
        /// </summary>
        bool IsRelevantChange(GraphElement businessObject, string propertyName);

        /// <summary>
        /// Decides whether the removal of a business object concerns this plugin, the counterpart
        /// of IsRelevantAdd.
        /// </summary>
        bool IsRelevantRemove(GraphElement businessObject);

        /// <summary>
        /// Removes the given elements from the selection.
        /// </summary>
        /// <param name="current">The current selection.</param>
        /// <param name="toRemove">The "element1.to.element2"-combinations to be removed from the selection.</param>
        /// <returns>A new selection.</returns>
        Selection RemoveFromSelection(Selection current, IEnumerable<string> toRemove);

        /// <summary>
        /// Selects the given element.
        /// </summary>
        /// <param name="current">The current selection.</param>
        /// <param name="toSelect">Name of the element to select.</param>
        /// <returns>A new selection containing the selected element.</returns>
        Selection Select(Selection current, string toSelect);

        /// <summary>
        /// Returns the colour used to draw the given element in the graph view, as a string.
        /// </summary>
        string GetColor(GraphElement element);
    }
}
