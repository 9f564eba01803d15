using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.GraphComparison
{
  public static class GraphComparisonResultXmlHelper
  {
    /// <summary>
    /// Compares the family class graphs.
    /// </summary>
    /// <param name="graphCurrent">The graph current.</param>
    /// <param name="graphOld">The graph old.</param>
    /// <param name="resultDict">The result dictionary.</param>
    private static void CompareFamilyGraphs(IEnumerable<IProductDefinitionGraph> graphCurrent, IEnumerable<IProductDefinitionGraph> graphOld,
      Dictionary<string, IEnumerable<GraphElementComparisonResult>> resultDict)
    {
      var oldFamily = graphOld.FirstOrDefault(g => g.ProductLevel == ProductLevels.ProductFamily);
      var newFamily = graphCurrent.FirstOrDefault(g => g.ProductLevel == ProductLevels.ProductFamily);
      if (newFamily != null && oldFamily != null)
      {
        // Family results are stored even when the list is empty, unlike product type results,
        // which are stored only when there are differences.
        resultDict[newFamily.GetProductDefinition().ProductFamily.ToString()] = GraphComparisonHelper.CompareGraphs(newFamily, oldFamily);
      }
    }

    /// <summary>
    /// Gets the comparison results of the given graphs.
    /// </summary>
    /// <param name="graphCurrent">The graph current.</param>
    /// <param name="graphOld">The graph old.</param>
    /// <returns></returns>
    public static Dictionary<string, IEnumerable<GraphElementComparisonResult>> CompareProductTypeGraphs(IEnumerable<IProductDefinitionGraph> graphCurrent,
      IEnumerable<IProductDefinitionGraph> graphOld)
    {
      var resultDict = new Dictionary<string, IEnumerable<GraphElementComparisonResult>>();
      CompareFamilyGraphs(graphCurrent, graphOld, resultDict);
      CompareProductTypeGraphs(graphCurrent, graphOld, resultDict);
      return resultDict;
    }

    /// <summary>
    /// Compares the product type graphs.
    /// </summary>
    /// <param name="graphCurrent">The graph current.</param>
    /// <param name="graphOld">The graph old.</param>
    /// <param name="resultDict">The result dictionary.</param>
    private static void CompareProductTypeGraphs(IEnumerable<IProductDefinitionGraph> graphCurrent,
      IEnumerable<IProductDefinitionGraph> graphOld, Dictionary<string, IEnumerable<GraphElementComparisonResult>> resultDict)
    {
      foreach (var newTypeGraph in graphCurrent.Where(g => g.GetSelectedProductType() != null))
      {
        // The old graph is found by equality of the selected product type objects, so a type
        // present only in the new delivery produces no entry.
        var oldTypeGraph = graphOld.FirstOrDefault(g => newTypeGraph.GetSelectedProductType() == g.GetSelectedProductType());
        if (oldTypeGraph != null)
        {
          var comparisonResult = GraphComparisonHelper.CompareGraphs(newTypeGraph, oldTypeGraph);
          if (comparisonResult.Any())
          {
            var selectedProductTypeGroup = newTypeGraph.GetSelectedProductType();
            // The key is the group name; two types with the same name overwrite each other's
            // results.
            resultDict[selectedProductTypeGroup.Name] = comparisonResult;
          }
        }
      }
    }

    /// <summary>
    /// Comparisons the results to XML.
    /// </summary>
    /// <param name="productTypeGroup">The product type group.</param>
    /// <param name="results">The results.</param>
    /// <returns></returns>
    private static XElement ComparisonResultsToXmlElements(string productTypeGroup, IEnumerable<GraphElementComparisonResult> results)
    {
      // The node, Property and Parents order matters when reading back: the element is taken as
      // the first "node" descendant, which is the element's own node and not a parent.
      var xmlResultElements = results.Select(gcr => new XElement("GraphComparisonResult", 
          new XElement("Result", gcr.ResultType),
          XGraphXmlSerializer.CreateElement("node", gcr.Element),
          new XElement("Property", gcr.PropertyName),
          new XElement("Parents", gcr.ParentElements.Select(pe => XGraphXmlSerializer.CreateElement("node", pe)))));
      return new XElement("ProductType", new XAttribute("Name", productTypeGroup), xmlResultElements);
    }

    /// <summary>
    /// Gets the comparison results of graph XML.
    /// </summary>
    /// <param name="comparisonResults">The comparison results.</param>
    /// <returns></returns>
    private static IEnumerable<GraphElementComparisonResult> DeserializeProductTypeComparison(IEnumerable<XElement> comparisonResults)
    {
      // Every element read back is built by a factory for the ProductType level, also for results
      // from the family comparison.
      var factory = new ProductDefinitionGraphFactory(ProductLevels.ProductType);
      var comparisonResultList = new List<GraphElementComparisonResult>();
      foreach (var node in comparisonResults.ToList())
      {
        var resultType = ParseResultNode(node);
        var propertyName = ParsePropertyNode(node);
        var element = ParseDeliveryElement(node.Descendants("node").FirstOrDefault(), factory) as DeliveryElement;
        var parents = ParseParentsElement(node, factory);
        var result = new GraphElementComparisonResult(resultType, element, parents, propertyName);
        comparisonResultList.Add(result);
      }
      return comparisonResultList;
    }

    /// <summary>
    /// Deserializes XML export.
    /// </summary>
    /// <param name="destinationPath">The destination path.</param>
    /// <returns></returns>
    public static IEnumerable<DeliveryFileComparisonResult> DeserializeXml(string destinationPath)
    {
      // DTDs and external resolution are turned off while the report file is read.
      var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
      using (var reader = XmlReader.Create(destinationPath, settings))
      {
        // The Select is deferred, but XDocument.Load has already read the whole file, so closing
        // the reader before enumeration does no harm.
        return XDocument.Load(reader).Descendants("DeliveryFileComparisons")
          .Descendants("DeliveryFileComparison")
          .Select(GetDeliveryFileComparisonResults);
      }
    }

    /// <summary>
    /// Exports the given comparison results to XML.
    /// </summary>
    /// <param name="resultsForAllTypes">The results for all types.</param>
    /// <param name="destinationPath">The destination path.</param>
    /// <param name="sourceCapdPath">The source capd path.</param>
    /// <param name="referenceCapdPath">The reference capd path.</param>
    public static void ExportToXml(Dictionary<string, IEnumerable<GraphElementComparisonResult>> resultsForAllTypes, string destinationPath,
      string sourceCapdPath, string referenceCapdPath)
    {
      var productTypeElements = resultsForAllTypes.Select(kvp => ComparisonResultsToXmlElements(kvp.Key, kvp.Value));

      var doc = new XDocument(
        new XDeclaration("1.0", "UTF-8", null),
        new XComment("Automatisch generiertes Delta zur Auslieferungsdatei vom " + DateTime.Now),
        new XComment("Aktuelle Auslieferungsdatei: " + sourceCapdPath), new XElement("DeliveryFileComparisons",
          new XElement("DeliveryFileComparison", 
            new XAttribute("FileName", Path.GetFileName(sourceCapdPath)),
            new XAttribute("CreationDate", DateTime.Now.ToString("o")),
            productTypeElements )));
      // Save overwrites any existing file at the destination path.
      doc.Save(destinationPath);
    }


    /// <summary>
    /// Gets the comparison results of the given graph XML.
    /// </summary>
    /// <param name="currentGraphComparisonResults">The current graph comparison results.</param>
    /// <returns></returns>
    private static DeliveryFileComparisonResult GetDeliveryFileComparisonResults(XElement currentGraphComparisonResults)
    {
      XAttribute fileNameAttribute = currentGraphComparisonResults.Attributes("FileName").FirstOrDefault();
      var fileName = fileNameAttribute != null ? fileNameAttribute.Value : String.Empty;

      XAttribute dateAttribute = currentGraphComparisonResults.Attributes("CreationDate").FirstOrDefault();
      var date = dateAttribute != null ? dateAttribute.Value : String.Empty;

      Dictionary<string, IEnumerable<GraphElementComparisonResult>> deltaResults = new Dictionary<string, IEnumerable<GraphElementComparisonResult>>();
      foreach (XElement productTypeNode in currentGraphComparisonResults.Descendants("ProductType"))
      {
        IEnumerable<XAttribute> nameAttribute = productTypeNode.Attributes("Name");        
        string name = nameAttribute.Any() ? nameAttribute.First().Value : String.Empty;

        IEnumerable<XElement> comparisonResults = productTypeNode.Descendants("GraphComparisonResult");
        deltaResults[name] = DeserializeProductTypeComparison(comparisonResults);
      }


      DateTime cratedAt;
      // If the date is missing or cannot be parsed, cratedAt stays at DateTime.MinValue and no
      // error is raised.
      DateTime.TryParse(date, out cratedAt);
      return new DeliveryFileComparisonResult(fileName, cratedAt, deltaResults);
    }

    /// <summary>
    /// Parses the delivery element.
    /// </summary>
    /// <param name="elementNode">The element node.</param>
    /// <param name="factory">The factory.</param>
    /// <returns></returns>
    private static InputElement ParseDeliveryElement(XElement elementNode, ProductDefinitionGraphFactory factory)
    {
      var element = GraphElementXmlSerializer.Deserialize(elementNode);
      // The result is a new node built only from the stored properties, with no edges, so its
      // parents can only be recovered from the Parents list.
      return factory.CreateNode(element.Properties) as DeliveryElement;
    }

    /// <summary>
    /// Parses the parents node.
    /// </summary>
    /// <param name="comparisonResult">The comparison result.</param>
    /// <param name="factory">The factory.</param>
    /// <returns></returns>
    private static List<InputElement> ParseParentsElement(XElement comparisonResult, ProductDefinitionGraphFactory factory)
    {
      XElement parentsNode = comparisonResult.Descendants("Parents").FirstOrDefault();
      if (parentsNode == null)
      {
        return new List<InputElement>();
      }
      return parentsNode.Descendants("node").Select(nd => ParseDeliveryElement(nd, factory)).ToList();
    }

    /// <summary>
    /// Parses the name of the property.
    /// </summary>
    /// <param name="comparisonResult">The comparison result.</param>
    /// <returns></returns>
    private static string ParsePropertyNode(XElement comparisonResult)
    {
      XElement propertyNode = comparisonResult.Descendants("Property").FirstOrDefault();
      if (propertyNode == null)
      {
        return string.Empty;
      }
      return propertyNode.Value;
    }

    /// <summary>
    /// Parses the result node.
    /// </summary>
    /// <param name="comparisonResult">The comparison result.</param>
    /// <returns></returns>
    private static GraphComparisonResultTypes ParseResultNode(XElement comparisonResult)
    {
      XElement resultNode = comparisonResult.Descendants("Result").FirstOrDefault();
      if (resultNode == null)
      {
        return GraphComparisonResultTypes.None;
      }
      // Throws when the text is not a name of GraphComparisonResultTypes; a missing Result element
      // yields None instead.
      return (GraphComparisonResultTypes)Enum.Parse(typeof(GraphComparisonResultTypes), resultNode.Value);
    }
  }
}
