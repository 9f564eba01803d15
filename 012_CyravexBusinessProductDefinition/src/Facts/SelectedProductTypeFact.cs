/*
 * IFact implementation that wraps one Group as the product type; the reference is set at
 * construction and is read-only afterward.
 */
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Facts
{
    public class SelectedProductTypeFact : Cyravex.Rule.Fact.IFact
    {
        public SelectedProductTypeFact(Model.Structure.Group productType)
        {
            ProductType = productType;
        }

        public Group ProductType { get; }
    }
}
