/*
 * An XGraph implementing IChangeSetGraph: associations go in as ordinary nodes, a ChangeSet goes
 * in as a root node, and lookups test membership by object or by predicate. Clone builds the copy
 * through ChangeSetGraphFactory.
 */
namespace Business.ProductDefinition.Extension.Structure
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    using Business.ProductDefinition.Extension.Exceptions;
    using Business.ProductDefinition.Extension.Factories;

    using Cyravex;
    using Cyravex.Business.Model;
    using Cyravex.Business.ProductDefinition.Model.Associations;
    using Cyravex.FrameworkExtension.Graph;

    [System.Serializable]
    public class ChangeSetGraph : XGraph, IChangeSetGraph
    {
        public ChangeSetGraph()
        {
        }

        protected ChangeSetGraph(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public void Add(IdentifiableAssociation identifiableAssociation)
        {
            // Null is reported as a ChangeSetGraphException wrapping an ArgumentNullException.
            if (null == (IdentifiableKeyValueContainer<string, string, object>)identifiableAssociation)
            {
                throw new ChangeSetGraphException("identifiableAssociation is not set.", new ArgumentNullException("identifiableAssociation"));
            }

            this.AddNode(identifiableAssociation);
        }

        public void Add(ChangeSet changeSet)
        {
            if (null == (IdentifiableKeyValueContainer<string, string, object>)changeSet)
            {
                throw new ChangeSetGraphException("changeSet is not set.", new ArgumentNullException("changeSet"));
            }

            // Adding it as a root node is what lets GetChangeSet find it in RootNodes.
            this.AddRootNode(changeSet);
        }

        public bool ExistsIdentifiable(IBusinessObject businessObject)
        {
            if (businessObject == null)
            {
                throw new ChangeSetGraphException("businessObject is not set.", new ArgumentNullException("businessObject"));
            }

            // An object that is not an XNode becomes null through the as-cast before ExistsNode
            // sees it.
            return this.ExistsNode(businessObject as XNode);
        }

        public override object Clone()
        {
            var graphFactory = new ChangeSetGraphFactory();
            // The factory creates an empty graph, and CloneGraph then copies this graph into it.
            var graph = graphFactory.CreateGraph();
            graphFactory.CloneGraph(this, graph);
            return graph;
        }

        public bool ExistsIdentifiable(Func<IBusinessObject, bool> predicate)
        {
            // Each node goes through an as-cast, so the predicate can receive null for nodes that
            // are not IBusinessObject. An empty graph gives false.
            return this.Nodes.Any(node => predicate(node as IBusinessObject));
        }
    }
}
