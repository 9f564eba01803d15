using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Graph;
using Cyravex.Business.ProductDefinition.Model.Associations;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// Helper for handling price operations
    /// </summary>
    public static class PriceHelper
    {
        /// <summary>
        /// Add a new price to the product definition.
        /// </summary>
        /// <param name="graph">the product-definition graph</param>
        /// <param name="targetElement">the element the price shall be added to</param>
        /// <param name="priceCents">Price for the project in cents</param>
        /// <param name="priceType">Price type according to plan costs</param>
        /// <param name="currency">Currency of this price</param>
        public static Price AddPrice(IProductDefinitionGraph graph, DeliveryElement targetElement, long priceCents, PriceType priceType, string currency = null)
        {
            // When currency is null it is passed to the factory as null.
            Price p = ProductDefinitionFactory.CreatePrice(priceCents, priceType, currency);
            p.Delivery = true;

            graph.AddPrice(targetElement, p);

            return p;
        }

        /// <summary>
        /// Add a new price opertaion connection to the product definition graph
        /// </summary>
        /// <param name="graph">The product definition graph</param>
        /// <param name="sourceElement">the source element</param>
        /// <param name="targetElement">the target element</param>
        /// <param name="priceOperation">type of the price operation</param>
        /// <param name="priceType">type of price that should be considered</param>
        public static void AddPriceOperation(IProductDefinitionGraph graph, DeliveryElement sourceElement, DeliveryElement targetElement, PriceOperation priceOperation, PriceType priceType)
        {
            // At most one PriceOperationAssociation per price type may exist between the same pair
            // of elements; a second one of the same type throws instead of being added.
            if (graph.GetEdges(sourceElement, targetElement).OfType<PriceOperationAssociation>().Any(op => op.PriceType == priceType))
            {
                throw new PriceException("PriceOperationAssociation for price type already exists between elements!");
            }

            graph.AddPriceOperation(sourceElement, targetElement, priceOperation, priceType);
        }

        #region Calculate Prices
        /// <summary>
        /// Returns the stored price unchanged when no operation of this type exists, which may be
        /// null. Otherwise the result is a new calculated price object and the stored price is not
        /// modified.
        /// </summary>
        private static Price CalculatePriceUsingBasePrice(IProductDefinitionGraph graph, IEnumerable<Price> prices, IEnumerable<PriceOperationAssociation> priceAssociations, PriceType priceType)
        {
            Price basePrice = prices.FirstOrDefault(price => price.PriceType == priceType);

            //no operations found on this graph so we return the price object without any modifications
            if (!priceAssociations.Any(price => price.PriceType == priceType))
            {
                return basePrice;
            }

            // With no base price the sum starts at zero, so operations alone can still produce a
            // price. For example, no base, then Add 500 and Subtract 200, gives 300.
            long calculatedPrice = basePrice == null ? 0 : basePrice.PriceCents;

            foreach (PriceOperationAssociation priceOpEdge in priceAssociations.Where(price => price.PriceType == priceType))
            {
                DeliveryElement targetElement = priceOpEdge.Target as DeliveryElement;

                if (targetElement == null)
                {
                    continue;
                }

                // Linked prices are resolved recursively, including their own operations, so a
                // chain of linked elements is summed in full. A cycle of operations would recurse
                // without end.
                Price targetPrice = GetPricesForElement(graph, targetElement, 1.0).FirstOrDefault(price => price.PriceType == priceType);

                // A linked element that has no price of this type adds nothing to the sum and is
                // skipped.
                if (targetPrice == null)
                {
                    continue;
                }

                switch (priceOpEdge.Operation)
                {
                    case PriceOperation.Add:
                    case PriceOperation.AddPrice:
                        calculatedPrice += targetPrice.PriceCents;
                        break;

                    // Every operation other than Add subtracts. For example, base 1000, Add 250
                    // and Subtract 100 gives 1150.
                    default:
                        calculatedPrice -= targetPrice.PriceCents;
                        break;
                }
            }

            // The currency is taken from the base price only; the currencies of linked prices are
            // not checked, and with no base price the currency is null.
            string currency = basePrice == null ? null : basePrice.Currency;

            //we calculated this price therefore we set the isCalculated flag 
            return ProductDefinitionFactory.CreateCalculatedPrice(calculatedPrice, priceType, currency);
        }

        private static IEnumerable<Price> CalculatePrices(IProductDefinitionGraph graph, DeliveryElement targetElement)
        {
            var prices = graph.GetNodesFromOutgoingEdges<Price>(targetElement);

            // Only L and LN are recalculated here; any other stored price types are left out of
            // the result.
            Price calculatedLPrice = CalculatePriceUsingBasePrice(graph, prices, graph.GetOutgoingEdges(targetElement, AggregationType.UnDirected).OfType<PriceOperationAssociation>(), PriceType.L);
            Price calculatedLNPrice = CalculatePriceUsingBasePrice(graph, prices, graph.GetOutgoingEdges(targetElement, AggregationType.UnDirected).OfType<PriceOperationAssociation>(), PriceType.LN);

            // A type with neither a stored price nor an operation gives null and is filtered out.
            return new List<Price> { calculatedLPrice, calculatedLNPrice }.Where(element => element != null);
        }

        /// <summary>
        /// Get a list of price operations of the target element
        /// </summary>
        /// <param name="graph">the product definition graph</param>
        /// <param name="sourceElement">the source element with the price operation in the graph</param>
        /// <returns>list of price operation tuples</returns>
        public static IEnumerable<Tuple<DeliveryElement, PriceOperation>> GetAllPriceOperations(IProductDefinitionGraph graph, DeliveryElement sourceElement)
        {
            // The target is cast with "as", so an edge whose target is not a DeliveryElement
            // yields a tuple with a null element.
            return graph.GetOutgoingEdges(sourceElement, AggregationType.UnDirected)
                    .OfType<PriceOperationAssociation>()
                    .Select(priceOpEdge => new Tuple<DeliveryElement, PriceOperation>((priceOpEdge.Target as DeliveryElement), priceOpEdge.Operation));
        }

        /// <summary>
        /// Gets all price operations of the specified type
        /// </summary>
        /// <param name="graph">The product definition graph</param>
        /// <param name="sourceElement">the source element with the price operation in the graph</param>
        /// <param name="priceType">The price type of the price operations</param>
        /// <returns>List of all price operations with the specified type</returns>
        public static IEnumerable<Tuple<DeliveryElement, PriceOperation>> GetAllPriceOperationsOfType(IProductDefinitionGraph graph, DeliveryElement sourceElement, PriceType priceType)
        {
            return graph.GetOutgoingEdges(sourceElement, AggregationType.UnDirected)
                    .OfType<PriceOperationAssociation>()
                    .Where(op => op.PriceType == priceType)
                    .Select(priceOpEdge => new Tuple<DeliveryElement, PriceOperation>((priceOpEdge.Target as DeliveryElement), priceOpEdge.Operation));
        }

        /// <summary>
        /// Get the E price of the LPrice
        /// </summary>
        /// <param name="lPrice">the L Price</param>
        /// <param name="ePriceFactor">the factor to calculate the E price from the L price</param>
        /// <returns>the E price</returns>
        public static Price GetEFromLPrice(Price lPrice, double ePriceFactor)
        {
            if (lPrice.PriceType != PriceType.L)
            {
                throw new PriceException("Need a price of type L to calculate the E price!");
            }

            // The factor is the share taken off the current price, truncated toward zero. For
            // example, 10000 cents with factor 0.2 gives 10000 - 2000 = 8000, and the default
            // factor of 1 gives 0.
            return ProductDefinitionFactory.CreatePrice(lPrice.CurrentPriceCents - (long)(lPrice.CurrentPriceCents * ePriceFactor), PriceType.E, lPrice.Currency);
        }

        /// <summary>
        /// Get the connected element from a specific price node
        /// </summary>
        /// <param name="graph">the product definition graph</param>
        /// <param name="price">the kind of price type to get the delivery element from</param>
        /// <returns>the element that the price relates to</returns>
        public static DeliveryElement GetElementForPrice(IProductDefinitionGraph graph, Price price)
        {
            // Returns the first DeliveryElement with an edge into the price, or null when there is
            // none.
            return graph.GetNodesFromIncomingEdges(price).OfType<DeliveryElement>().FirstOrDefault();
        }

        /// <summary>
        /// Get the fixed price of a delivery element, does not include calculated prices through price operations
        /// </summary>
        /// <param name="graph">the product definition graph</param>
        /// <param name="targetElement">the delivery element</param>
        /// <param name="priceType">the kind of price type</param>
        /// <returns>the price object</returns>
        public static Price GetFixedPriceForElement(IProductDefinitionGraph graph, DeliveryElement targetElement, PriceType priceType)
        {
            // The first stored price of the type is returned, or null; operations and the derived
            // E price are ignored.
            return GetFixedPricesForElement(graph, targetElement).FirstOrDefault(x => x.PriceType == priceType);
        }

        /// <summary>
        /// Get the fixed prices of a delivery element, does not include calculated prices through price operations
        /// </summary>
        /// <param name="graph">the product definition graph</param>
        /// <param name="targetElement">the delivery element</param>
        /// <returns>list of price objects with different price types</returns>
        public static IEnumerable<Price> GetFixedPricesForElement(IProductDefinitionGraph graph, DeliveryElement targetElement)
        {
            return graph.GetNodesFromOutgoingEdges<Price>(targetElement);
        }

        /// <summary>
        /// Calculate the factor between the L and the LN price
        /// </summary>
        /// <param name="lPrice">L price</param>
        /// <param name="lnPrice">LN price</param>
        /// <returns>calculated factor</returns>
        public static double GetL2LnFactor(Price lPrice, Price lnPrice)
        {
            if (lPrice.PriceType != PriceType.L)
            {
                throw new PriceException("Wrong type for price L: " + lPrice.PriceType);
            }

            if (lnPrice.PriceType != PriceType.LN)
            {
                throw new PriceException("Wrong type for price LN: " + lnPrice.PriceType);
            }

            return GetL2LnFactor(lPrice.CurrentPriceCents, lnPrice.CurrentPriceCents);
        }

        /// <summary>
        /// Calculate the factor between the L and the LN price
        /// </summary>
        /// <param name="lPrice">L price</param>
        /// <param name="lnPrice">LN price</param>
        /// <returns>calculated factor</returns>
        public static double GetL2LnFactor(double lPrice, double lnPrice)
        {
            // LN values below 0.001 in magnitude return 0 instead of dividing by near zero. For
            // example, 12000 and 10000 give 1.2.
            if (Math.Abs(lnPrice) < 0.001)
            {
                return 0;
            }

            return lPrice / lnPrice;
        }

        /// <summary>
        /// Get the price of a delivery element with a specific PriceType and including calculated prices
        /// </summary>
        /// <param name="graph">product-definition graph</param>
        /// <param name="targetElement">the delivery element</param>
        /// <param name="priceType">the PriceType</param>
        /// <param name="ePriceFactor">the factor to calculate the E price from the L price</param>
        /// <returns>the calculated price object</returns>
        public static Price GetPriceForElement(IProductDefinitionGraph graph, DeliveryElement targetElement, PriceType priceType, double ePriceFactor = 1)
        {
            return GetPricesForElement(graph, targetElement, ePriceFactor).FirstOrDefault(p => p.PriceType == priceType);
        }

        /// <summary>
        /// Get the prices of a delivery element including calculated prices
        /// </summary>
        /// <param name="graph">product-definition graph</param>
        /// <param name="targetElement">the delivery element</param>
        /// <param name="ePriceFactor">the factor to calculate the E price from the L price</param>
        /// <returns>list of price objects</returns>
        public static IEnumerable<Price> GetPricesForElement(IProductDefinitionGraph graph, DeliveryElement targetElement, double ePriceFactor = 1)
        {
            var allPrices = graph.GetNodesFromOutgoingEdges<Price>(targetElement);

            // Any price operation, of either type, switches the element to calculated prices.
            // Stored prices of types other than L and LN are then dropped.
            if (graph.GetOutgoingEdges(targetElement, AggregationType.UnDirected).OfType<PriceOperationAssociation>().Any())
            {
                //this element has price operations so recalculate prices
                allPrices = CalculatePrices(graph, targetElement);
            }

            // E is never read from the graph here; it is always derived from the current L price,
            // so without an L price no E price is returned.
            Price lPrice = allPrices.FirstOrDefault(price => price.PriceType == PriceType.L);

            //calculate the E price based on the current L price
            if (lPrice != null)
            {
                // The result is a lazy sequence; the graph is queried again and the prices are
                // recalculated each time it is enumerated.
                allPrices = allPrices.Concat(new List<Price> { GetEFromLPrice(lPrice, ePriceFactor) });
            }

            return allPrices;
        }

        /// <summary>
        /// Remove all price operations from an element
        /// </summary>
        /// <param name="graph">product-definition graph</param>
        /// <param name="sourceElement">element with price operations</param>
        public static void RemoveAllPriceOperations(IProductDefinitionGraph graph, DeliveryElement sourceElement)
        {
            IEnumerable<PriceOperationAssociation> priceOperationEdges = graph.GetOutgoingEdges(sourceElement, AggregationType.UnDirected).OfType<PriceOperationAssociation>();

            // Only the edges are removed; the linked elements and their prices stay in the graph.
            graph.RemoveEdges(priceOperationEdges);
        }

        /// <summary>
        /// Remove all price operations of a specific PriceType from an element
        /// </summary>
        /// <param name="graph">product-definition graph</param>
        /// <param name="sourceElement">element with price operations</param>
        /// <param name="type">the kind of PriceType the price operations should be deleted for</param>
        public static void RemoveAllPriceOperationsOfType(IProductDefinitionGraph graph, DeliveryElement sourceElement, PriceType type)
        {
            IEnumerable<PriceOperationAssociation> priceOperationEdges = graph.GetOutgoingEdges(sourceElement, AggregationType.UnDirected)
                .OfType<PriceOperationAssociation>()
                .Where(po => po.PriceType == type);

            graph.RemoveEdges(priceOperationEdges);
        }

        /// <summary>
        /// Update the price for the existing object
        /// </summary>
        /// <param name="productDefinitionGraph">The product definition graph</param>
        /// <param name="persistentObject">Persistent element for the price update</param>
        /// <param name="priceType">PriceType which should be updated</param>
        /// <param name="newPriceCents">new price amount in cents that should be set</param>
        public static Price UpdatePriceForElement(IProductDefinitionGraph productDefinitionGraph, DeliveryElement persistentObject, PriceType priceType, int newPriceCents)
        {
            // Only stored prices are considered, so an element whose price comes from operations
            // gets a separate stored price updated or added.
            Price currentPrice = GetFixedPricesForElement(productDefinitionGraph, persistentObject).FirstOrDefault(price => price.PriceType == priceType);

            //price does already exist
            if (currentPrice != null)
            {
                if (currentPrice.IsCalculated)
                {
                    throw new PriceException("Cannot updated calculated prices");
                }

                // The same difference is applied to both values, so any offset between PriceCents
                // and CurrentPriceCents is kept. For example, 1000/900 updated to 1200 gives
                // 1200/1100.
                long priceDiff = newPriceCents - currentPrice.PriceCents;

                currentPrice.PriceCents += priceDiff;
                currentPrice.CurrentPriceCents += priceDiff;
            }
            else
            {
                // No currency is given, so the new price gets the null-currency default of
                // AddPrice.
                currentPrice = AddPrice(productDefinitionGraph, persistentObject, newPriceCents, priceType);
            }

            return currentPrice;
        }

        /// <summary>
        /// Update a price operation
        /// </summary>
        /// <param name="graph">the product definition graph</param>
        /// <param name="sourceElement">the source element with existing price operation</param>
        /// <param name="targetElement">the target element</param>
        /// <param name="priceOperation">type of price operation</param>
        /// <param name="priceType">type of price that should be adjusted</param>
        public static void UpdatePriceOperation(IProductDefinitionGraph graph, DeliveryElement sourceElement, DeliveryElement targetElement, PriceOperation priceOperation, PriceType priceType)
        {
            var priceOpEdge = graph.GetEdges(sourceElement, targetElement).OfType<PriceOperationAssociation>().FirstOrDefault(op => op.PriceType == priceType);

            //edge does not exist so create
            if (priceOpEdge == null)
            {
                AddPriceOperation(graph, sourceElement, targetElement, priceOperation, priceType);

                return;
            }

            // Only the operation is changed on an existing edge; its target and price type stay
            // the same.
            priceOpEdge.Operation = priceOperation;
        }
    }
    #endregion
}
