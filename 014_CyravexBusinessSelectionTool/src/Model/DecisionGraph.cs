/*
 * Builds and queries a layered graph in which a root (a DeviceFamily or a CatalogItem) links to
 * SelectionGroup nodes, groups link to SelectionCategory nodes, and categories link to
 * SelectionOption nodes, with each link an association edge made by Plug. The two-argument Add
 * overloads add the child node and then Plug it from the parent, so the parent must already be in
 * the graph. Lookups walk down that chain through outgoing association edges, or up from any node
 * by a breadth-first search over incoming nodes. A list of filtered catalog items is kept outside
 * the graph, behind a flag that GetFilteredCatalogItems checks.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

#endregion

namespace Cyravex.Business.SelectionTool.Model
{
    public class DecisionGraph : Graph.Graph, IDecisionGraph
    {
        /// <summary>
        /// One factory instance serves every Create* call below. Clone uses a fresh factory of its
        /// own instead.
        /// </summary>
        private readonly DecisionGraphFactory _serializationFactory = new DecisionGraphFactory();
        IEnumerable<CatalogItem> _filteredCatalogItems;
        bool _filteredItemsLoaded;

        /// <summary>
        /// This becomes true on the first non-empty Add of filtered items. Nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool HasFilteredItem
        {
            get
            {
                return _filteredItemsLoaded;
            }
        }

        public void Add(DeviceFamily deviceFamily)
        {
            AddNode(deviceFamily);
        }

        public void Add(CatalogItem deviceFamilyLayer)
        {
            AddNode(deviceFamilyLayer);
        }

        public void Add(IEnumerable<CatalogItem> filteredItems)
        {
            // A list passed in is kept as it is, and any other sequence is enumerated once into a
            // new list. This lets the Any check and later reads avoid running a lazy query again.
            var itemList = filteredItems as IList<CatalogItem> ?? filteredItems.ToList();
            // With empty input the method returns before any field changes. Earlier items stay in
            // place, so Add(new[] {a}) then Add(empty) still returns {a}.
            if (!itemList.Any()) return;

            _filteredCatalogItems = itemList;
            _filteredItemsLoaded = true;
        }

        public void Add(DeviceFamily deviceFamily, SelectionGroup group)
        {
            // The group is added before Plug checks that the parent exists. If that check throws,
            // the group is already a node but has no edge.
            AddNode(group);
            Plug(deviceFamily, group);
        }

        public void Add(CatalogItem deviceFamilyLayer, SelectionGroup group)
        {
            AddNode(group);
            Plug(deviceFamilyLayer, group);
        }

        public void Add(SelectionGroup group, SelectionCategory category)
        {
            AddNode(category);
            Plug(group, category);
        }

        public void Add(SelectionCategory category, SelectionOption option)
        {
            AddNode(option);
            Plug(category, option);
        }

        /// <summary>
        /// The copy is an IGraph made by a new factory, filled by CloneGraph from this instance,
        /// and returned as object.
        /// </summary>
        public override object Clone()
        {
            var cloneFactory = new DecisionGraphFactory();
            IGraph clonedGraph = cloneFactory.CreateGraph();
            cloneFactory.CloneGraph(this, clonedGraph);
            return clonedGraph;
        }

        /// <summary>
        /// The factory picks the node type from the "Type" entry. The as cast returns null if it
        /// yields any other type.
        /// </summary>
        public BooleanOption CreateBooleanOption() => _serializationFactory.CreateNode(new KeyValuePair<string, object>("Type", "BooleanOption")) as BooleanOption;

        public SearchOption CreateSearchOption() => _serializationFactory.CreateNode(new KeyValuePair<string, object>("Type", "SearchOption")) as SearchOption;

        public SelectionCategory CreateSelectionCategory() => _serializationFactory.CreateNode(new KeyValuePair<string, object>("Type", "SelectionCategory")) as SelectionCategory;

        public SelectionGroup CreateSelectionGroup() => _serializationFactory.CreateNode(new KeyValuePair<string, object>("Type", "SelectionGroup")) as SelectionGroup;

        public SpinnerOption CreateSpinnerOption() => _serializationFactory.CreateNode(new KeyValuePair<string, object>("Type", "SpinnerOption")) as SpinnerOption;

        /// <summary>
        /// SingleOrDefault returns null when there is no DeviceFamily node and throws when there is
        /// more than one, so the graph is expected to hold at most one root of this kind.
        /// </summary>
        public DeviceFamily GetDeviceFamily() => Nodes.SingleOrDefault(n => n is DeviceFamily) as DeviceFamily;

        public CatalogItem GetDeviceFamilyLayer() => Nodes.SingleOrDefault(n => n is CatalogItem) as CatalogItem;

        public IEnumerable<CatalogItem> GetFilteredCatalogItems()
        {
            if (!_filteredItemsLoaded)
            {
                // This throws both when Add was never called and when it was only called with
                // empty input.
                throw new Exception($"No items have been added to the {nameof(IDecisionGraph)}. First, use the method '{nameof(Add)}'");
            }

            return _filteredCatalogItems;
        }

        public SelectionOption GetSearchOption(DeviceFamily deviceFamily)
        {
            if (null == deviceFamily) throw new ArgumentNullException(nameof(deviceFamily));

            // The same SelectionTypeId must match at all three levels. The first match at each
            // level is used, and a miss at any level gives null.
            var group = GetSelectionGroups(deviceFamily).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");
            if (null == group) return  null;

            var category = GetSelectionCategories(group).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");
            return null == category ? null : GetSelectionOptions(category).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");

        }

        public SelectionOption GetSearchOption(CatalogItem deviceFamilyLayer)
        {
            if (null == deviceFamilyLayer) throw new ArgumentNullException(nameof(deviceFamilyLayer));

            var group = GetSelectionGroups(deviceFamilyLayer).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");
            if (null == group) return null;

            var category = GetSelectionCategories(group).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");
            return null == category ? null : GetSelectionOptions(category).FirstOrDefault(n => n.SelectionTypeId == "ASS.SA.5");

            }



        public IEnumerable<SelectionCategory> GetSelectionCategories() =>  Nodes.OfType<SelectionCategory>();

        public IEnumerable<SelectionCategory> GetSelectionCategories(SelectionGroup group)
        {
            if (null == group) throw new ArgumentNullException(nameof(@group));
            // Select with as keeps one entry per target node, so a target that is not a
            // SelectionCategory becomes a null entry. GetSelectionGroups instead uses OfType,
            // which drops such nodes.
            return GetNodesFromOutgoingEdges(group, AggregationType.Association).Select(n => n as SelectionCategory);
        }

        /// <summary>
        /// This returns the first SelectionCategory that the incoming-node search yields, or null
        /// if no ancestor is a category.
        /// </summary>
        public SelectionCategory GetSelectionCategory(SelectionNode identifiable) => Search<IGraph, INode, IEdge>.BreathFirst.IncomingNodes(this, identifiable).OfType<SelectionCategory>().FirstOrDefault();

        public SelectionGroup GetSelectionGroup(SelectionNode identifiable) => Search<IGraph, INode, IEdge>.BreathFirst.IncomingNodes(this, identifiable).OfType<SelectionGroup>().FirstOrDefault();

        public IEnumerable<SelectionGroup> GetSelectionGroups(DeviceFamily deviceFamily)
        {
            if (null == deviceFamily) throw new ArgumentNullException(nameof(deviceFamily));
            // OfType skips non-group targets, such as options linked directly to the family by
            // Plug(DeviceFamily, SelectionOption).
            return GetNodesFromOutgoingEdges(deviceFamily, AggregationType.Association).OfType<SelectionGroup>();
        }

        public IEnumerable<SelectionGroup> GetSelectionGroups(CatalogItem deviceFamilyLayer)
        {
            if (null == deviceFamilyLayer) throw new ArgumentNullException(nameof(deviceFamilyLayer));
            return GetNodesFromOutgoingEdges(deviceFamilyLayer, AggregationType.Association).OfType<SelectionGroup>();
            }

        public IEnumerable<SelectionGroup> GetSelectionGroups(Func<SelectionGroup, bool> predicate)
        {
            if (null == predicate) throw new ArgumentNullException(nameof(predicate));
            // The predicate runs only for nodes whose Type string is "SelectionGroup", because &&
            // short-circuits. A node with that Type that is not a SelectionGroup makes the cast
            // throw.
            return Nodes.Where(n => n.Type == "SelectionGroup" && predicate((SelectionGroup)n)).Cast<SelectionGroup>();
        }

        public IEnumerable<SelectionOption> GetSelectionOptions(SelectionCategory category)
        {
            if (null == category) throw new ArgumentNullException(nameof(category));
            // As with categories, a target that is not a SelectionOption shows up as a null entry
            // rather than being left out.
            return GetNodesFromOutgoingEdges(category, AggregationType.Association).Select(n => n as SelectionOption);
        }

        public IEnumerable<SelectionOption> GetSelectionOptions() => Nodes.OfType<SelectionOption>();

        public void Plug(DeviceFamily deviceFamily, SelectionGroup group)
        {
            if ( null == deviceFamily )                 { throw new ArgumentNullException(nameof(deviceFamily)); }
            if ( null == group )                  { throw new ArgumentNullException(nameof(group)); }
            // Both ends are checked for presence before AddEdge, so an edge never points to a node
            // outside this graph.
            if ( !ExistsNode(deviceFamily) )     { throw new Exception("deviceFamily !Exists"); }
            if ( !ExistsNode(group) )      { throw new Exception("group !Exists"); }

            AddEdge(SolutionFactory.CreateIdentifiableAssociation(deviceFamily, group));
        }

        public void Plug(CatalogItem deviceFamilyLayer, SelectionGroup group)
        {
            if (null == deviceFamilyLayer) { throw new ArgumentNullException(nameof(deviceFamilyLayer)); }
            if (null == group) { throw new ArgumentNullException(nameof(group)); }
            if (!ExistsNode(deviceFamilyLayer)) { throw new Exception("deviceFamilyLayer !Exists"); }
            if (!ExistsNode(group)) { throw new Exception("group !Exists"); }

            AddEdge(SolutionFactory.CreateIdentifiableAssociation(deviceFamilyLayer, group));
        }


        public void Plug(SelectionGroup group, SelectionCategory category)
        {
            if ( null == category )   { throw new ArgumentNullException(nameof(category)); }
            if ( null == group )      { throw new ArgumentNullException(nameof(group)); }
            // Unlike the root overloads, these checks throw a plain Exception with no message.
            if ( !ExistsNode(group) )     { throw new Exception(); }
            if ( !ExistsNode(category) ) { throw new Exception(); }

            AddEdge(SolutionFactory.CreateIdentifiableAssociation(group, category));
        }

        public void Plug(SelectionCategory category, SelectionOption option)
        {
            if ( null == category )    { throw new ArgumentNullException(nameof(category)); }
            if ( null == option ) { throw new ArgumentNullException(nameof(option)); }
            if ( !ExistsNode(category) )  { throw new Exception(); }
            if ( !ExistsNode(option) ) { throw new Exception(); }

            AddEdge(SolutionFactory.CreateIdentifiableAssociation(category, option));
        }

        /// <summary>
        /// This links a root straight to an option, with no group or category in between.
        /// GetSearchOption walks through groups and categories, so it will not find options linked
        /// this way.
        /// </summary>
        public void Plug(DeviceFamily deviceFamily, SelectionOption option)
        {
            if ( null == deviceFamily )       { throw new ArgumentNullException(nameof(deviceFamily)); }
            if ( null == option )      { throw new ArgumentNullException(nameof(option)); }
            if ( !ExistsNode(deviceFamily) )  { throw new Exception(); }
            if ( !ExistsNode(option) ) { throw new Exception(); }

            AddEdge(SolutionFactory.CreateIdentifiableAssociation(deviceFamily, option));
        }
    }
}
