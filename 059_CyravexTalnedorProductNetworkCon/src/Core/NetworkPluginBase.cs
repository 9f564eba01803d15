/*
 * Abstract base of network plugins. Selection is handled as Selection values that are built anew
 * on every call, never changed in place. Layout, colour, components and view models come from
 * abstract members that each plugin implements. The X, Y and Z coordinates all go through
 * GetLayoutProperty with a postfix. Add and change relevance is tested against GetComponents.
 * RemoveComponents resolves ids in the graph and runs RemoveNetworkComponentsCommand for one
 * placement location.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;
using static Cyravex.Base.SelectionTool.GlobalConstants;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Core
{
    /// <summary>
    /// Basis of the <see cref="INetworkConfiguratorPlugin" /> implementations: selection handling,
    /// layout, colours by network type and the removal of components from one view.
    /// </summary>
    public abstract class NetworkPluginBase : INetworkConfiguratorPlugin
    {
        public Selection AddToSelection(Selection current, IEnumerable<string> toAdd)
        {
            // Concat does not remove duplicates. With Selected {a} and toAdd {a, b}, the new
            // selection holds a, a, b. Inactive is kept as it is.
            return new Selection(current.Selected.Concat(toAdd), current.Inactive);
        }

        public Selection ClearSelection(Selection current)
        {
            // Ignores current and empties both the selected and the inactive ids.
            return new Selection(Enumerable.Empty<string>(), Enumerable.Empty<string>());
        }

        public abstract NetworkComponentViewModel CreateViewModel(GraphElement component);

        public string GetColor(GraphElement element)
        {
            // Public entry point; the colour itself comes from the plugin's GetColorInternal.
            return GetColorInternal(element);
        }

        protected abstract string GetColorInternal(GraphElement element);

        public abstract IEnumerable<GraphElement> GetComponents();

        /// <summary>
        /// Called with the postfix "X", "Y" or "Z" by GetX, GetY and GetZ.
        /// </summary>
        protected abstract double GetLayoutProperty(GraphElement component, string postfix);

        /// <summary>
        /// Network types without a colour of their own are drawn transparent.
        /// </summary>
        protected static string GetNetworkTypeColor(string networkType)
        {
            switch (networkType)
            {
                case NetworkTypes.AsInterface: return NetworkTypes.Colors.AsInterface;
                case NetworkTypes.Ethernet: return NetworkTypes.Colors.Ethernet;
                case NetworkTypes.Profibus: return NetworkTypes.Colors.ProfiBus;
                case NetworkTypes.Profinet: return NetworkTypes.Colors.ProfiNet;
                // The case falls through: plain and redundant 24 V networks share one colour.
                case NetworkTypes.Dc24Volt:
                case NetworkTypes.Dc24VoltRedundancy: return NetworkTypes.Colors.Dc24Volt;
                case NetworkTypes.Wireless: return NetworkTypes.Colors.Wireless;
                default: return NetworkTypes.Colors.Unknown;
            }
        }

        public double GetX(GraphElement component)
        {
            return GetLayoutProperty(component, "X");
        }

        public double GetY(GraphElement component)
        {
            return GetLayoutProperty(component, "Y");
        }

        public double GetZ(GraphElement component)
        {
            return GetLayoutProperty(component, "Z");
        }

        public bool IsRelevantAdd(GraphElement businessObject)
        {
            // GetComponents is enumerated anew on every call, and Contains uses the default
            // equality of GraphElement.
            return GetComponents().Contains(businessObject);
        }

        public bool IsRelevantChange(GraphElement businessObject, string propertyName)
        {
            // propertyName is not used: any change to a component of this plugin counts as
            // relevant.
            return GetComponents().Contains(businessObject);
        }

        /// <summary>
        /// A removed object is no longer among the components, so every removed network element may
        /// change the view.
        /// </summary>
        public bool IsRelevantRemove(GraphElement businessObject)
        {
            return businessObject is Device || businessObject is Network || businessObject is NetworkInterface || businessObject is Port
                   || businessObject is ITransmissionMedium;
        }

        public Selection RemoveFromSelection(Selection current, IEnumerable<string> toRemove)
        {
            // Except also removes duplicates. With Selected {a, a, b} and toRemove {b}, the result
            // is {a}.
            return new Selection(current.Selected.Except(toRemove), current.Inactive);
        }

        /// <summary>
        /// Removes the components of the given ids from the view of the placement location; false
        /// when none of the ids names a network component.
        /// </summary>
        protected static bool RemoveComponents(ISolutionGraph graph, PlacementLocations placementLocation, params string[] businessIds)
        {
            // Each id is looked up first as an Identifiable; if that fails, the Port associations
            // are searched by Id. Ids found by neither are dropped.
            var components = businessIds.Select(id => (GraphElement)graph.GetIdentifiable<Identifiable>(id) ?? graph.GetIdentifiableAssociations<Port>().FirstOrDefault(p => p.Id == id))
                                        .Where(c => null != c)
                                        .ToList();
            if (!components.Any(c => c is Device || c is Network || c is NetworkInterface || c is Port || c is ITransmissionMedium))
            {
                return false;
            }

            // Only objects of the five network types reach the command; OfType leaves any other
            // found objects out of every list.
            new RemoveNetworkComponentsCommand
            {
                Devices = components.OfType<Device>().ToList(),
                Networks = components.OfType<Network>().ToList(),
                NetworkInterfaces = components.OfType<NetworkInterface>().ToList(),
                Ports = components.OfType<Port>().ToList(),
                TransmissionMediums = components.OfType<ITransmissionMedium>().ToList(),
                PlacementLocation = placementLocation
            }.Execute(null);
            return true;
        }

        /// <summary>
        /// Selects the element alone; nothing is greyed out.
        /// </summary>
        public virtual Selection Select(Selection current, string toSelect)
        {
            // Ignores current: the new selection holds only toSelect. Plugins may override this.
            return new Selection(toSelect.Yield(), Enumerable.Empty<string>());
        }
    }
}
