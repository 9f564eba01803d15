/*
 * Reads and edits the single prices of a change-set graph, which hang as edge targets below Prices
 * root nodes. Adding is delegated to ChangeSetHelper.Add, and lookups walk the outgoing edges of
 * the roots. Removal deletes each price node after confirming it is in the graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.ProductDefinition.Extension.Structure;
using Cyravex;
using Cyravex.Business.Model;
using Cyravex.Graph;

namespace Business.ProductDefinition.Extension.Helper
{
  public static class PricesHelper
  {
    public static void Add(IChangeSetGraph graph, Prices prices, params SinglePrice[] singlePrices)
    {
      if (graph == null)
      {
        throw new ArgumentNullException("graph");
      }

      if (null == prices)
      {
        throw new ArgumentNullException("prices");
      }

      // OfType converts the array for ChangeSetHelper.Add and drops null entries.
      ChangeSetHelper.Add(graph, prices, singlePrices.OfType<Cyravex.Business.Model.IBusinessObject>().ToArray());
    }

    public static IEnumerable<SinglePrice> GetAllPrices(IChangeSetGraph changeSetGraph)
    {
      if (changeSetGraph == null)
      {
        throw new ArgumentNullException("changeSetGraph");
      }

      return
        ChangeSetHelper.GetChangeSetRoots<Prices>(changeSetGraph).SelectMany(price => GetAllPrices(changeSetGraph, price));
    }

    public static IEnumerable<SinglePrice> GetAllPrices(IChangeSetGraph changeSetGraph, Prices priceRootElement)
    {
      if (changeSetGraph == null) throw new ArgumentNullException("changeSetGraph");

      // Only edge targets that are SinglePrice are returned; other target kinds under the root are
      // skipped.
      return priceRootElement.GetOutgoingEdges().Select(edge => edge.Target).OfType<SinglePrice>();
    }

    public static SinglePrice GetChangedSinglePrice(IChangeSetGraph graph, IBusinessObject businessObject)
    {
      if (graph == null)
      {
        throw new ArgumentNullException("graph");
      }

      var priceRootElement = ChangeSetHelper.GetChangeSetRoots<Prices>(graph).FirstOrDefault();

      if (null == priceRootElement)
      {
        return null;
      }

      // Only the first Prices root is searched; a price matches when its TargetBusinessObjectId
      // equals the business object's Id, and null comes back when none does.
      return graph.GetNodesFromOutgoingEdges<SinglePrice>(priceRootElement).FirstOrDefault(item => item.TargetBusinessObjectId == businessObject.Id);
    }

    public static void Remove(IChangeSetGraph graph, params SinglePrice[] singlePrices)
    {
      if (graph == null)
      {
        throw new ArgumentNullException("graph");
      }

      foreach (var singlePrice in singlePrices)
      {
        if (!graph.ExistsIdentifiable(singlePrice))
        {
          throw new Exceptions.BusinessHelperException("single price could not found in graph");
        }

        // Removal happens inside the loop, so for [a, b] with b absent, a is already removed when
        // the exception for b is thrown.
        graph.RemoveNode(singlePrice);
      }
    }
  }
}
