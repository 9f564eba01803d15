/*
 * Static creators for the change-set model objects. Each checks its required arguments up front
 * and throws ArgumentNullException for null or empty values before any constructor runs. None of
 * them adds the new object to a graph, so attaching it is left to the caller;
 * TextsHelper.AddTextsRoot, for example, passes the result of CreateTexts to
 * ChangeSetHelper.AddChangeSetRoots.
 */
using System;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.Model;

namespace Business.ProductDefinition.Extension.Factories
{
  public static class BusinessFactory
  {
    public static ChangeSet CreateChangeSet(string name)
    {
      // Empty strings are rejected as well as null, and both raise ArgumentNullException.
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }

      return new ChangeSet(name);
    }

    public static GlobaleSettings CreateGlobaleSettings()
    {
      return new GlobaleSettings();
    }

    public static IChangeSetGraph CreateGraph()
    {
      return new ChangeSetGraph();
    }

    public static IdentifiableAssociation CreateIdentifiableAssociation(IBusinessObject source, IBusinessObject target)
    {
      if (null == source) throw new ArgumentNullException("source");
      if (null == target) throw new ArgumentNullException("target");

      var association = new IdentifiableAssociation();

      // The endpoints are assigned through as casts to IXNode, and the association is returned
      // without being added to any graph.
      association.Source = source as Cyravex.Graph.IXNode;
      association.Target = target as Cyravex.Graph.IXNode;

      return association;
    }

    public static InputElementProperties CreateInputElementProperties(string businessObjectName)
    {
      if (string.IsNullOrEmpty(businessObjectName))
      {
        throw new ArgumentNullException("businessObjectName");
      }

      return new InputElementProperties(businessObjectName);
    }

    public static InputElements CreateInputElements()
    {
      return new InputElements();
    }

    public static PriceGroup CreatePriceGroup(string name, string hexColor, string note)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }

      if (string.IsNullOrEmpty(hexColor))
      {
        throw new ArgumentNullException("hexColor");
      }

      // The constructor takes the note second and the color last, with the third argument always
      // false; note is not checked and may be null or empty.
      return new PriceGroup(name, note, false, hexColor);
    }

    public static PriceGroups CreatePriceGroups()
    {
      return new PriceGroups();
    }

    public static Prices CreatePrices()
    {
      return new Prices();
    }

    public static SinglePrice CreateSinglePrice(long priceCents, string businessObjectId)
    {
      if (string.IsNullOrEmpty(businessObjectId))
      {
        throw new ArgumentNullException("businessObjectId");
      }

      // Only the id is validated; any long, including zero or a negative value, is accepted as the
      // price in cents.
      return new SinglePrice(priceCents, businessObjectId);
    }

    public static Texts CreateTexts(string language)
    {
      // The language is passed through unchecked, so null or empty is accepted here.
      return new Texts(language);
    }

    public static TranslatedTextElement CreateTranslatedTextElement(string textProperty,
      string translation, string textType, string languageCode)
    {
      if (string.IsNullOrEmpty(textProperty))
      {
        throw new ArgumentNullException("textProperty");
      }

      // Only textProperty is required; the other three may be null or empty, and languageCode is
      // handed to the constructor before textType.
      return new TranslatedTextElement(textProperty, translation, languageCode, textType);
    }

    public static RegionalPriceGroup CreateRegionalPriceGroup()
    {
      return new RegionalPriceGroup();
    }
  }
}
