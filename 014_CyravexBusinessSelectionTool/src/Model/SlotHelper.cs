/*
 * Extension and static helpers that read and rewire slots in a solution graph, where a Slot is an
 * edge from a parent node (its Source, a Rack or Module) to whatever is plugged into it (its
 * Target). A slot counts as empty when its Target is its own Source, so plugging sets Target and
 * unplugging points it back at Source. Queries start from a slot's target or source to find
 * articles, modules, the parent slot or neighbouring slots by position. Mutators first check that
 * the slot and element exist in the graph, and several queries return deferred LINQ sequences that
 * are evaluated only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Model
{
    public static class SlotHelper
    {
        #region public methods

        /// <summary>
        /// Requires the slot to be in the graph and the article not yet in it; the article node is
        /// added before it is plugged and the slot made visible.
        /// </summary>
        public static void AddArticle(this ISolutionGraph graph, Slot slot, Article article)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (null == article)
                throw new ArgumentNullException("article");
            if (!graph.Exists(slot))
                throw new SolutionGraphException("slot does not exist");
            if (graph.Exists(article))
                throw new SolutionGraphException("module exists");

            graph.AddNode(article);
            slot.Target = article;
            slot.Visible = true;
        }

        public static bool Exist(ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // Matches by edge Id rather than by reference, so any edge with the slot's Id counts.
            return graph.Edges.Any(edge => edge.Id == slot.Id);
        }

        public static IEnumerable<Article> GetArticles(this ISolutionGraph graph, Slot slot, bool includeOrderOnly = false, bool ignorNetworkArticles = false)
        {
            if (graph == null)
                throw new ArgumentNullException("graph"); 
            if (null == slot)
                throw new ArgumentNullException("slot");
            // An empty slot, whose target is its own source, yields an empty list instead of
            // searching from the parent node.
            if(slot.Source == slot.Target)
              return new List<Article>();

            // The default edge predicate accepts every edge; with ignorNetworkArticles it returns
            // false for edges leading into a NetworkInterface.
            var filterFunc = new Func<IEdge, bool>((edge) => (true));
            if (ignorNetworkArticles)
                filterFunc = new Func<IEdge, bool>((edge) => (!(edge.Target is NetworkInterface)));

            // Nodes reachable breadth-first from the plugged target, plus the target itself, are
            // de-duplicated, narrowed to Article instances and stripped of the OrderDelta and Rack
            // types; when includeOrderOnly is true, articles whose IsOrderOnly() is true are
            // dropped as well. The query is deferred, so it reflects the graph at the time it is
            // enumerated.
            return
              Search<IGraph, INode, IEdge>.BreathFirst.OutgoingNodes(graph, slot.Target, filterFunc)
              .Concat(new INode[]{slot.Target})
              .Distinct()
              .OfType<Article>()
              .Where(node =>
                  node.Type != "OrderDelta" &&
                  node.Type != "Rack" &&
                  (!includeOrderOnly || !node.IsOrderOnly()));
        }

        public static IEnumerable<Article> GetArticles(this ISolutionGraph graph, Slot slot, Func<Article, bool> filter)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");
            // A null filter becomes accept-all.
            if (filter == null)
                filter = article => true;

            // Uses the first overload's defaults, so order-only articles are kept and network
            // edges are followed, and materializes the result with ToList.
            return GetArticles(graph, slot).Where(item=>filter.Invoke(item)).ToList();
        }

        public static Article GetMasterArticle(this ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // Returns null for an empty slot, for an order-only target, or for a target that is
            // not an Article.
            if (slot.Source == slot.Target)
                return null;

            if (slot.Target.IsOrderOnly() == false)
               return slot.Target as Article;
           return null;
        }

        public static Module GetModule(ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // The Type string is checked first; the later checks also require the runtime class
            // Module and a target that is not order-only, so a node typed "Module" of another
            // class still yields null.
            if ("Module" != slot.Target.Type)
                return null;

            if (slot.Source == slot.Target)
                return null;

            if (slot.Target is Module && slot.Target.IsOrderOnly() == false)
                return slot.Target as Module;
            return null;
        }

        public static IEnumerable<Module> GetModules(this ISolutionGraph graph, List<Slot> slots)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (slots == null)
                throw new ArgumentNullException("slots");

            if (!slots.Any())
                return new List<Module>();

            // Deferred: GetModule runs for each slot on every enumeration, and slots without a
            // usable module are skipped.
            return slots.Select(slot => GetModule(graph, slot)).Where(module => module != null);
        }

        public static Article GetParentArticle(ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // Returns null when the source is not an Article.
            return slot.Source as Article;
        }

        public static Slot GetParentSlot(ISolutionGraph graph, Slot childSlot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == childSlot)
                throw new ArgumentNullException("childSlot");

            // An empty slot of the parent points back at the parent, so it shows up among both its
            // incoming and outgoing association edges; Except removes such slots, leaving the slot
            // the parent itself is plugged into, or null if none is a Slot.
            INode parent = childSlot.Source;
            var existingOutEdges = graph.GetOutgoingEdges(parent, AggregationType.Association);
            return graph.GetIncomingEdges(parent, AggregationType.Association).Except(existingOutEdges).OfType<Slot>().FirstOrDefault();
        }

        public static Slot GetPredecessorSlot(this ISolutionGraph graph, Slot slot, bool throwException = true)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // Only slots whose source is a Rack have a predecessor here; any other source returns
            // null or throws a plain Exception, depending on throwException.
            Rack rack = slot.Source as Rack;
            if (null == rack)
            {
                if (!throwException)
                    return null;
                throw new Exception("No Rack found");
            }

            // Position 0 has no predecessor, since 0 - 1 = -1 gives null; position 3 looks up
            // position 2 in the same rack.
            if (0 > slot.SlotPositionInRack - 1)
                return null;

            return RackHelper.GetSlot(graph, rack, slot.SlotPositionInRack - 1);
        }

        public static Rack GetRack(ISolutionGraph graph, Slot slot)
        {
          // Null checks come from GetParentArticle; the result is null when the parent is not a
          // Rack.
          return GetParentArticle(graph, slot) as Rack;
        }

        public static Slot GetSuccessorSlot(this ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // A rack slot looks up position + 1 in its rack; a module slot takes the module's
            // outgoing slot at position + 1, or null; any other source type throws.
            if(slot.Source is Rack)
                return RackHelper.GetSlot(graph, slot.Source as Rack, slot.SlotPositionInRack + 1);
            if (slot.Source is Module)
                return ModuleHelper.GetSlotsOutgoing(graph, slot.Source as Module).FirstOrDefault(item=>item.SlotPositionInRack == slot.SlotPositionInRack +1);
            throw new Exception("unknown source type of slot found");
        }

        public static bool HasModule(ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            // Decided from the Target's Type string alone, without the runtime-class, emptiness
            // and order-only checks that GetModule applies.
            return "Module" == slot.Target.Type;
        }

        public static bool HasModuleOrAccessory(ISolutionGraph graph, Slot slot)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");

            return "Module" == slot.Target.Type || "Accessory" == slot.Target.Type;
        }

        /// <summary>
        /// Checks the property "CreatedByAutoRule" of the graph element. If the property is set to true it is ignored
        /// </summary>
        public static bool IgnoreAutoRuleArticlesFilter(Article article)
        {
            if (null == article)
                return false;

            // The property is compared through ToString with bool.TrueString ("True"),
            // case-sensitively: a boolean true or the string "True" gives false, while a missing
            // property or any other value gives true. Returning true keeps the article when this
            // is used as a GetArticles filter.
            object prop = article.GetProperty("CreatedByAutoRule");
            if (prop == null)
                return true;
            if (prop.ToString() == bool.TrueString)
                return false;
            return true;
        }

        public static void PlugArticle(ISolutionGraph graph, Slot slot, Article article)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (null == article)
                throw new ArgumentNullException("article");

            // Both the slot and the article must already be in the graph; unlike AddArticle, no
            // node is added and Visible is left unchanged.
            if (!graph.Exists(slot))
                throw new SolutionGraphException("slot does not exist");
            if (!graph.Exists(article))
                throw new SolutionGraphException("article does not exists");

            slot.Target = article;
        }

        public static void RePlug(this ISolutionGraph graph, Slot slot, Identifiable identifiable)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == slot)
                throw new ArgumentNullException("slot");
            if (null == identifiable)
                throw new ArgumentNullException("identifiable");

            if (!graph.Exists(slot))
                throw new SolutionGraphException("slot does not exist");
            // Only an empty slot, whose Target is its Source, can be filled.
            if (slot.Target != slot.Source)
                throw new SolutionGraphException("slot not empty");
            if (null == identifiable)
                throw new SolutionGraphException("element of identifiables was null");
            if (!graph.Exists(identifiable))
                throw new SolutionGraphException(string.Format("{0} does not exist", identifiable.Type));

            // Finds the first non-empty slot already holding an element with the same Id and
            // empties it before plugging, so the element moves instead of sitting in two slots; if
            // none is found, UnplugSlot gets null and does nothing.
            Slot previousSlot = graph.GetIdentifiableAssociations<Slot>().FirstOrDefault(s => s.Target.Id == identifiable.Id && s.Target != s.Source);
            UnplugSlot(graph, previousSlot);
            slot.Target = identifiable;
        }


        public static void UnplugSlot(this ISolutionGraph graph, Slot slot)
        {
            // A null slot is ignored; emptying means pointing Target back at Source.
            if (slot != null)
                slot.Target = slot.Source;
        }

        #endregion
    }
}
