/*
 * Maps each of the three reader-system keys from RfidConstantLists to an article-group name, so
 * the lookup depends on ReaderSystems keeping that order.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    // ReSharper disable InconsistentNaming
    internal struct DatabaseMappings
    {
        public static readonly IDictionary<string, string> SystemToArticleGroupMapping = new Dictionary<string, string>
        {
            { RfidConstantLists.ReaderSystems[0], "ReaderRf200" }, 
            { RfidConstantLists.ReaderSystems[1], "ReaderRf300" }, 
            { RfidConstantLists.ReaderSystems[2], "ReaderRf600" }
        };
    }
}
