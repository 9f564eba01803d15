/*
 * Describes one product type by its id, a count and an additional type name, with an optional
 * index that DisplayName appends as a suffix; Count and AdditionalType are marked as
 * ProductType-region variables.
 */
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    public class ProductTypeInformation
    {
        private int? _index;

        public ProductTypeInformation(string id, int count, string additionalType, int? index)
        {
            Count = count;
            AdditionalType = additionalType;
            Id = id;
            Index = index;
        }

        public string Id { get; private set; }

        #region Variables

        [Variable(OperandRegions.ProductType)]
        public int Count { get; set; }

        [Variable(OperandRegions.ProductType)]
        public string AdditionalType { get; set; }

        public int? Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public string DisplayName
        {
            // Example: AdditionalType "A" with Index 2 gives "A_2"; a null or negative Index gives
            // just "A".
            get { return Index != null && Index >= 0 ? AdditionalType + "_" + Index : AdditionalType; }
        }

        #endregion
    }
}
