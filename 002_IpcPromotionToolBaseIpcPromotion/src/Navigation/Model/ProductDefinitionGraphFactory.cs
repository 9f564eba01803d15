/*
 * Turns flat property dictionaries into navigation graph elements. The "Type" entry picks a cached
 * GraphElementFactory for that type, which builds the node or edge, and CreateGraph starts an
 * empty NavigationGraph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    public class ProductDefinitionGraphFactory : XGraphFactory
    {
        /// <summary>
        /// Built once from every type in this assembly; each type gets a GraphElementFactory made
        /// from the type and its settable properties.
        /// </summary>
        private static readonly GraphElementFactoryCache<GraphElementFactory> GraphElementFactoryCache = 
            new GraphElementFactoryCache<GraphElementFactory>(Assembly.GetAssembly(typeof(ProductDefinitionGraphFactory)).GetTypes(), (t, p) => new GraphElementFactory(t, p));

        public override IXEdge CreateEdge(IDictionary<string, object> properties)
        {
            // Because of `as`, a dictionary that describes a node yields null here instead of
            // throwing; CreateNode does the same for edges.
            return CreateGraphElement(properties) as IXEdge;
        }

        public override IXGraph CreateGraph()
        {
            return new NavigationGraph();
        }

        private static IGraphElement CreateGraphElement(IDictionary<string, object> properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");

            // FirstOrDefault returns a default pair with a null Key when "Type" is absent, and the
            // next check turns that into a FactoryException.
            KeyValuePair<string, object> typePropertyKeyValue = properties.FirstOrDefault(kvp => kvp.Key == "Type");
            if (typePropertyKeyValue.Key == null)
                throw new FactoryException("Type not defined");
            string type = typePropertyKeyValue.Value.ToString();

            return GraphElementFactoryCache.GetGraphElementFactory(type).Create(properties);
        }

        public override IXNode CreateNode(IDictionary<string, object> properties)
        {
            return CreateGraphElement(properties) as IXNode;
        }
    }
}
