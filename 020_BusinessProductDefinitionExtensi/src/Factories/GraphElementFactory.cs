/*
 * Supplies, for each graph element type, the constructor delegate used to instantiate an element
 * when a graph is rebuilt from stored properties. ResolveConstructorFunc maps each supported model
 * type to a lambda that creates a default instance. The base class receives the type and its
 * settable properties through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Business.ProductDefinition.Extension.Exceptions;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Business.ProductDefinition.Extension.Factories
{
  public class GraphElementFactory : GraphElementFactoryBase
  {
    public GraphElementFactory(Type type, IEnumerable<PropertyInfo> setableProperties)
      : base(type, setableProperties)
    {
    }

    /// <summary>
    /// Every returned lambda ignores its dictionary argument p and fills required constructor
    /// parameters with empty strings, zero or false, so a freshly created element holds only these
    /// defaults.
    /// </summary>
    protected override Func<IDictionary<string, object>, IGraphElement> ResolveConstructorFunc(Type type)
    {
      if (typeof(ChangeSet) == type)
      {
        return p => new ChangeSet(string.Empty);
      }

      if (typeof(GlobaleSettings) == type)
      {
        return p => new GlobaleSettings();
      }

      if (typeof(InputElements) == type)
      {
        return p => new InputElements();
      }

      if (typeof(InputElementProperties) == type)
      {
        return p => new InputElementProperties(string.Empty);
      }

      if (typeof(Prices) == type)
      {
        return p => new Prices();
      }

      if (typeof(SinglePrice) == type)
      {
        return p => new SinglePrice(0, string.Empty);
      }

      if (typeof(PriceGroups) == type)
      {
        return p => new PriceGroups();
      }

      if (typeof(RegionalPriceGroup) == type)
      {
        return p => new RegionalPriceGroup();
      }

      if (typeof(PriceGroup) == type)
      {
        return p => new PriceGroup(string.Empty, string.Empty, false, string.Empty);
      }

      if (typeof(Texts) == type)
      {
        return p => new Texts(string.Empty);
      }

      if (typeof(TranslatedTextElement) == type)
      {
        return p => new TranslatedTextElement();
      }

      if (typeof(IdentifiableAssociation) == type)
      {
        // The association is named after its own type name, with false as the second argument,
        // unlike the parameterless form used in ChangeSetGraphFactory.CreateEdge.
        return p => new IdentifiableAssociation(typeof(IdentifiableAssociation).Name, false);
      }

      if (typeof(AssemblyCenter) == type)
      {
        return p => new AssemblyCenter();
      }

      // Any type not matched above fails with ChangeSetGraphException carrying its simple name.
      throw new ChangeSetGraphException("unknown type: " + type.Name);
    }
  }
}
