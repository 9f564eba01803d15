using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.ProductDefinition.GraphComparison
{
  /// <summary>
  /// Builds the differences between one current graph and its reference graph at a single product
  /// level.
  /// </summary>
  public static class GraphComparisonHelper
  {
    private static ILogger Logger
    {
      get { return ServiceLocator.Current.GetInstance<ILogger>(); }
    }

    /// <summary>
    /// Builds the element added result.
    /// </summary>
    /// <param name="graph">The graph that contains the added element.</param>
    /// <param name="newElements">The added elements.</param>
    /// <returns></returns>
    private static IEnumerable<GraphElementComparisonResult> BuildElementAddedResult(IProductDefinitionGraph graph,
      IEnumerable<DeliveryElement> newElements)
    {
      return newElements.Select(element => new GraphElementComparisonResult(GraphComparisonResultTypes.EntityAdded,
        element, GetParentElements(graph, element)));
    }

    /// <summary>
    /// Builds the element removed result.
    /// </summary>
    /// <param name="graph">The graph that contains the removed element as well as all of the old elements.</param>
    /// <param name="removedElements">The removed elements.</param>
    /// <returns></returns>
    private static IEnumerable<GraphElementComparisonResult> BuildElementRemovedResult(IProductDefinitionGraph graph,
      IEnumerable<DeliveryElement> removedElements)
    {
      return removedElements.Select(element => new GraphElementComparisonResult(GraphComparisonResultTypes.EntityRemoved,
        element, GetParentElements(graph, element)));
    }

    /// <summary>
    /// Builds the property modified result.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="element">The element.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="comparisonResult">The comparison result (GraphComparisonResultTypes.EntityAdded, GraphComparisonResultTypes.EntityRemoved or GraphComparisonResultTypes.EntityModified).</param>
    /// <returns></returns>
    private static GraphElementComparisonResult BuildPropertyModifiedResult(IProductDefinitionGraph graph,
      DeliveryElement element, string propertyName, GraphComparisonResultTypes comparisonResult)
    {
      return new GraphElementComparisonResult(comparisonResult, element, GetParentElements(graph, element), propertyName);
    }

    /// <summary>
    /// Compares the element.
    /// </summary>
    /// <param name="results">The results.</param>
    /// <param name="currentGraph">The current graph.</param>
    /// <param name="currentElement">The current element.</param>
    /// <param name="referenceElement">The reference element.</param>
    /// <param name="propertiesToCompare">The properties to compare.</param>
    private static void CompareElement(List<GraphElementComparisonResult> results, IProductDefinitionGraph currentGraph,
      DeliveryElement currentElement, DeliveryElement referenceElement, IEnumerable<string> propertiesToCompare)
    {
      foreach (var propertyName in propertiesToCompare)
      {
        var currentProp = currentElement.GetProperty(propertyName);
        var referenceProp = referenceElement.GetProperty(propertyName);
        // A property absent on both sides produces nothing; absent on one side only produces
        // Removed or Added instead of Modified.
        if ((currentProp != null) || (referenceProp != null))
        {
          if (currentProp == null)
          {
            // The result always points at the current element, also for a removed property.
            results.Add(BuildPropertyModifiedResult(currentGraph, currentElement, propertyName,
              GraphComparisonResultTypes.EntityRemoved));
            continue;
          }

          if (referenceProp == null)
          {
            results.Add(BuildPropertyModifiedResult(currentGraph, currentElement, propertyName,
              GraphComparisonResultTypes.EntityAdded));
            continue;
          }

          // Values are compared by their string form, so two values that print alike count as
          // equal.
          if (currentProp.ToString() != referenceProp.ToString())
          {
            results.Add(BuildPropertyModifiedResult(currentGraph, currentElement, propertyName,
              GraphComparisonResultTypes.EntityModified));
          }
        }
      }
    }

    /// <summary>
    /// Compares the graphs.
    /// </summary>
    /// <param name="currentGraph">The current graph.</param>
    /// <param name="referenceGraph">The reference graph.</param>
    /// <returns></returns>
    public static List<GraphElementComparisonResult> CompareGraphs(IProductDefinitionGraph currentGraph,
      IProductDefinitionGraph referenceGraph)
    {
      var results = new List<GraphElementComparisonResult>();

      // Find all elements of the given Graphs
      var referenceElements =
        referenceGraph.GetInputElements<DeliveryElement>().Where(nd => nd.DefinedIn == currentGraph.ProductLevel).ToList();
      var currentElements =
        currentGraph.GetInputElements<DeliveryElement>().Where(nd => nd.DefinedIn == currentGraph.ProductLevel).ToList();

      // Find the elements whose Id is contained in only one of the Graphs
      var addedElements = currentElements.Where(de => referenceElements.All(rde => rde.Id != de.Id));
      var removedElements = referenceElements.Where(de => currentElements.All(rde => rde.Id != de.Id));

      // Store the comparison results with elements that are only available in the given Graph
      StoreComparisonResult(results, BuildElementAddedResult(currentGraph, addedElements));
      // Removed elements take their parent chain from the reference graph, because they do not
      // exist in the current graph.
      StoreComparisonResult(results, BuildElementRemovedResult(referenceGraph, removedElements));

      // Get all elements that are available in both Graphs
      var elementsInBothGraphs =
        currentElements.Except(addedElements).ToDictionary(cde => cde, cde => referenceElements.First(rde => rde.Id == cde.Id));


      // Compare the properties of the elements that are available in both Graphs
      CompareSimilarElements(results, currentGraph, elementsInBothGraphs);

      DumpComparisonResults(results);

      return results;
    }

    /// <summary>
    /// Compares the similar elements.
    /// </summary>
    /// <param name="comparisonResults">The comparison results.</param>
    /// <param name="currentGraph">The current graph.</param>
    /// <param name="similarElements">The similar elements.</param>
    private static void CompareSimilarElements(List<GraphElementComparisonResult> comparisonResults,
      IProductDefinitionGraph currentGraph, Dictionary<DeliveryElement, DeliveryElement> similarElements)
    {
      foreach (var elementPair in similarElements)
      {
        // Only the property names listed in PropertiesRelevantForComparison are checked; any other
        // property change goes unreported.
        CompareElement(comparisonResults, currentGraph, elementPair.Key, elementPair.Value, PropertiesRelevantForComparison());
      }
    }

    /// <summary>
    /// Dumps the comparison results.
    /// </summary>
    /// <param name="newResults">The new results.</param>
    private static void DumpComparisonResults(IEnumerable<GraphElementComparisonResult> newResults)
    {
    }

    /// <summary>
    /// Gets the parent elements.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="element">The element.</param>
    /// <returns></returns>
    private static List<InputElement> GetParentElements(IProductDefinitionGraph graph, DeliveryElement element)
    {
      // Get the next parent
      InputElement current = graph.GetParent(element);
      if (current == null)
      {
        // When there is no direct parent, the first delivery element that aggregates this element
        // serves as the start of the chain.
        current = graph.GetNodesFromIncomingEdges(element, AggregationType.Aggregates)
          .OfType<DeliveryElement>().FirstOrDefault();
      }
      var parents = new List<InputElement>();
      // Build the chain of parents until we hit the product group parent
      while (current != null)
      {
        parents.Add(current);
        // The walk stops at the first product-type group, which stays in the chain as its
        // outermost entry.
        if (current is Group && ((current as Group).ProductType))
        {
          break;
        }
        current = graph.GetParent(current);
      }
      // Reversed so the chain reads from the outermost group down to the direct parent.
      parents.Reverse();
      return parents;
    }

    /// <summary>
    /// Properties the type of the element relevant for compare.
    /// </summary>
    /// <returns></returns>
    private static IEnumerable<string> PropertiesRelevantForComparison()
    {
      yield return "Image";
      yield return "Description";
      yield return "Name";
      yield return "Text";
      yield return "Mlfb";
      yield return "Value";
      yield return "PriceCents";
      yield return "DeliveryPmd";
      yield return "DeliveryTst";
      yield return "IsNew";
      yield return "PreConfiguredOnly";
      yield return "TrunkMlfb";
      yield return "BasicEquipment";
    }

    /// <summary>
    /// Stores the comparison result.
    /// </summary>
    /// <param name="results">The results.</param>
    /// <param name="newResults">The new results.</param>
    private static void StoreComparisonResult(List<GraphElementComparisonResult> results,
      IEnumerable<GraphElementComparisonResult> newResults)
    {
      // Any() starts the deferred query, and AddRange then runs it a second time, including the
      // parent lookups.
      if (!newResults.Any())
      {
        return;
      }
      results.AddRange(newResults);
    }
  }
}
