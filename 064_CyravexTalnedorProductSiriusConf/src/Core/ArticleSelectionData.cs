/*
 * Immutable holder that pairs an Mlfb string with its graph path values and a sequence of slot
 * names; all three are set once in the constructor and exposed as get-only properties.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    public class ArticleSelectionData
    {
        public ArticleSelectionData(string mlfb, string graphPathValues, IEnumerable<string> slots)
        {
            Mlfb = mlfb;
            GraphPathValues = graphPathValues;
            Slots = slots;
        }

        public string GraphPathValues { get; }
        public string Mlfb { get; }
        public IEnumerable<string> Slots { get; }
    }
}
