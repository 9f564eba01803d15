/*
 * Rebuilds change-set graphs from property dictionaries. CreateNode and CreateEdge read the "Type"
 * entry, fetch the matching GraphElementFactory from a shared static cache, and let that factory
 * create the element. CreateGraph and the two-node CreateEdge construct their objects directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Business.ProductDefinition.Extension.Factories
{
  public class ChangeSetGraphFactory : XGraphFactory
  {
    #region Factory cache

    /// <summary>
    /// Built once, at type initialization, from every type in this assembly and in the assembly
    /// holding TranslatedTextElement; each cached factory receives a type and the property list the
    /// cache supplies.
    /// </summary>
    private static readonly GraphElementFactoryCache<GraphElementFactory> GraphElementFactoryCache = new GraphElementFactoryCache<GraphElementFactory>(
      Assembly.GetAssembly(typeof(ChangeSetGraphFactory)).GetTypes().Concat(Assembly.GetAssembly(typeof(TranslatedTextElement)).GetTypes()),
      (t, p) => new GraphElementFactory(t, p));

    #endregion Factory cache

    public override IXEdge CreateEdge(IDictionary<string, object> properties)
    {
      return CreateGraphElement(properties) as IXEdge;
    }

    public override IXEdge CreateEdge(IXNode source, IXNode target)
    {
      if (null == source) throw new ArgumentNullException("source");
      if (null == target) throw new ArgumentNullException("target");

      return new IdentifiableAssociation
        {
          Source = source,
          Target = target
        };
    }

    public override IXGraph CreateGraph()
    {
      return new ChangeSetGraph();
    }

    private static IGraphElement CreateGraphElement(IDictionary<string, object> properties)
    {
      if (properties == null)
      {
        throw new ArgumentNullException("properties");
      }

      // The key match is exact and case-sensitive; a dictionary without "Type" yields a default
      // pair whose Key is null, which triggers the FactoryException below.
      var typeEntry = properties.FirstOrDefault(kvp => kvp.Key == "Type");

      if (typeEntry.Key == null)
      {
        throw new FactoryException("Type not defined");
      }

      // For example, {"Type": "PriceGroup", ...} gives the class name "PriceGroup", which selects
      // the cached factory; the whole dictionary is then passed to its Create.
      string className = typeEntry.Value.ToString();

      return GraphElementFactoryCache.GetGraphElementFactory(className).Create(properties);
    }

    public override IXNode CreateNode(IDictionary<string, object> properties)
    {
      // The as cast returns null when the dictionary describes an edge rather than a node.
      return CreateGraphElement(properties) as IXNode;
    }
  }
}
