/*
 * Helpers that attach slots, module-extension associations and accessories to modules in an
 * ISolutionGraph, and read them back. A slot is an edge whose source and target are both its
 * module. AddSlot adds the edge, then Plug binds it to the module and sets its rack position. The
 * params overload numbers new slots after those the module already has. AddSlots fills a module
 * from the product service's central slot types for a device. Every method rejects null reference
 * arguments with ArgumentNullException and reports graph inconsistencies with
 * SolutionGraphException.
 */
namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections;
    using Cyravex.Collections.Generic;
    using Cyravex.Graph;

    public static class ModuleHelper
    {
        /// <summary>
        /// Turns the association into a self-loop on the module: each end that is not already the
        /// module is overwritten, so the caller's Source and Target are replaced rather than
        /// checked. The duplicate check runs only after that, so it compares the rewritten
        /// association; a match throws and nothing is added.
        /// </summary>
        public static void AddModuleExtension(ISolutionGraph graph, Module module, IdentifiableAssociation association)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            if (null == association)
            {
                throw new ArgumentNullException("association");
            }

            if (association.Source == null || association.Source as Module != module)
            {
                association.Source = module;
            }

            if (association.Target == null || association.Target as Module != module)
            {
                association.Target = module;
            }

            if (graph.ExistsIdentifiableAssociation(association))
            {
                throw new SolutionGraphException("association exists");
            }

            graph.AddEdge(association);
        }

        /// <summary>
        /// Numbering starts at the count of outgoing edges whose Type is "Slot" and rises by one
        /// per element. With two existing slots and three passed in, they receive positions 2, 3
        /// and 4. An empty array adds nothing, and a null element throws in the single-slot
        /// overload.
        /// </summary>
        public static void AddSlot(this ISolutionGraph graph, Module module, params Slot[] slot)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            if (slot == null)
            {
                throw new ArgumentNullException("slot");
            }
            
            if (!graph.Exists(module))
            {
                throw new SolutionGraphException("module does not exist");
            }

            var slotCount = graph
                .GetOutgoingEdges(module)
                .Where(n => n.Type == "Slot").Cast<Slot>().Count();

            foreach (var m in slot)
            {
                AddSlot(graph, module, slotCount, m);
                slotCount++;
            }
        }

        /// <summary>
        /// Adds the slot edge, then binds it through Plug with checks off, so this overload does
        /// not verify that the module is in the graph. A slot already present throws before
        /// anything changes.
        /// </summary>
        public static void AddSlot(this ISolutionGraph graph, Module module, int slotPosition, Slot slot)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            
            if (null == module)
            {
                throw new ArgumentNullException("module");
            }
            
            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }
            
            if (graph.Exists(slot))
            {
                throw new SolutionGraphException("slot exists");
            }
            
            graph.AddEdge(slot);

            Plug(graph, module, slot, slotPosition, false);
        }

        public static void AddSlots(ISolutionGraph graph, IProductService productService, Device device, Module module)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (productService == null)
            {
                throw new ArgumentNullException("productService");
            }

            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            if (!graph.Exists(module))
            {
                throw new SolutionGraphException("module does not exist");
            }

            // Modules without rack information for this device type get no slots, and no error is
            // raised.
            if (!productService.HasRackInformation(module.Mlfb, device.DeviceTypeId))
            {
                return;
            }

            var slotTypes = productService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, "Central");
            // Only "Central" slot types are used, sorted by rack position. Each slot goes through
            // the params overload separately, and Plug overwrites its SlotPositionInRack with the
            // position computed there, so the rack order only decides the order of insertion.
            var slots = slotTypes.OrderBy(st => st.SlotPositionInRack).Select(SolutionFactory.CreateSlot);

            foreach (var slot in slots)
            {
                AddSlot(graph, module, new[] { slot });
            }
        }

        public static void ClearModuleExtensionProperties(ISolutionGraph graph, IdentifiableAssociation association)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == association)
            {
                throw new ArgumentNullException("association");
            }

            // ToDictionary reads all graph-path properties before any is removed from
            // association.Properties, and it throws if a key occurs twice.
            var graphPathProperties = IdentifiableAssociationHelper.GetGraphPathProperties(association).ToDictionary(pair => pair.Key, pair => pair.Value);
            graphPathProperties.ForEach(property => association.Properties.Remove(property.Key));
        }

        public static IEnumerable<Accessory> GetAccessories(this ISolutionGraph graph, Article article)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == article)
            {
                throw new ArgumentNullException("article");
            }

            // An article missing from the graph throws instead of yielding an empty sequence.
            if (!graph.Exists(article))
            {
                throw new SolutionGraphException("article node does not exist");
            }

            return graph.GetNodesFromOutgoingEdges<Accessory>(article);
        }

        public static IdentifiableAssociation GetModuleExtension(ISolutionGraph graph, Module module)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }
            
            // Returns the first association whose source and target are both this module, or null
            // when there is none.
            return graph.GetIdentifiableAssociations(e => e.Source as Module == module && e.Target as Module == module).FirstOrDefault();
        }

        public static IEnumerable<Slot> GetSlotsIncomming(this ISolutionGraph graph, Module module)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            // Filters on the runtime type, so edges that are not Slot objects are skipped rather
            // than causing a failure.
            return graph.GetIncomingEdges(module).OfType<Slot>();
        }

        public static IEnumerable<Slot> GetSlotsOutgoing(this ISolutionGraph graph, Module module)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            // Filters on the Type string and then casts. Cast throws InvalidCastException if an
            // edge reports "Slot" but is not a Slot object.
            return graph.GetOutgoingEdges(module).Where(n => "Slot" == n.Type).Cast<Slot>();
        }

        /// <summary>
        /// Adds no edge. It only sets both ends of the slot to the module and overwrites its rack
        /// position. Existence checks run only when checkNodeExistence is true.
        /// </summary>
        public static void Plug(ISolutionGraph graph, Module module, Slot slot, int slotPosition, bool checkNodeExistence)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            if (null == slot)
            {
                throw new ArgumentNullException("slot");
            }
            
            if (checkNodeExistence)
            {
                if (!graph.Exists(module))
                {
                    throw new SolutionGraphException("module does not exist");
                }

                if (!graph.Exists(slot))
                {
                    throw new SolutionGraphException("slot doesn not exist");
                }
            }

            slot.Source = module;
            slot.Target = module;

            slot.SlotPositionInRack = slotPosition;
        }

        public static void RemoveAllAccessories(ISolutionGraph graph, Module module)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == module)
            {
                throw new ArgumentNullException("module");
            }

            // The module goes through GetAccessories as an Article, so a module missing from the
            // graph throws. ToList finishes reading before Remove changes the graph.
            var children = GetAccessories(graph, module).ToList();
            graph.Remove(children);
        }
    }
}
