using JetBrains.Annotations;

namespace Cyravex.Business.SelectionTool.Model
{
    public class ProductStatus
    {
        /// <summary>
        /// The parameters are annotated not-null, but the properties are marked can-be-null.
        /// Equality and hashing handle null values.
        /// </summary>
        public ProductStatus([NotNull] string originalMlfb, [NotNull] string substituteMlfb, [CanBeNull]string flag)
        {
            OriginalMlfb = originalMlfb;
            SubstituteMlfb = substituteMlfb;
            Flag = flag;
        }

        /// <summary>
        /// Each status is an exact, case-sensitive match on Flag. A null or unrecognized flag makes
        /// all six false.
        /// </summary>
        public bool Active => Flag == "active";
        public bool Removed => Flag == "removed";
        /// <summary>
        /// The stored text is "replace", and the flag for NeedsAdditionalInfo below is
        /// "limitedReplace".
        /// </summary>
        public bool Replaced => Flag == "replace";
        public bool NeedsAdditionalInfo => Flag == "limitedReplace";
        public bool Unknown => Flag == "unknown"; //mlfbs who don't neccessarily have a status because it is not relevant for them (maybe because it's not a product)
        public bool Delete => Flag == "delete";

        /// <summary>
        /// Mlfb from the ET200 MissingPartInformation.
        /// </summary>
        [CanBeNull]
        public string OriginalMlfb { get; private set; }
        /// <summary>
        /// ReplaceMlfb from the ET200 MissingPartInformation.
        /// </summary>
        [CanBeNull]
        public string SubstituteMlfb { get; private set; }
        /// <summary>
        /// Status flag from the ET200 MissingPartInformation. '0' for no international article number entered. Tells if article is still being sold.
        /// </summary>
        [CanBeNull]
        public string Flag { get; private set; }

        /// <summary>
        /// Special handling to ignore object type as specification to equality when comparing delete ProductStates.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ProductStatus;
            if (other == null)
                return false;

            // Two delete statuses count as equal whatever their order numbers. GetHashCode still
            // mixes in both order numbers, so such equal objects can hash differently and fail
            // hash-based lookups.
            if (other.Delete && Delete)
                return true;

            // Calls the typed overload, which compares all three strings by ordinal equality.
            return Equals(other);
        }

        protected bool Equals(ProductStatus other)
        {
            return string.Equals(OriginalMlfb, other.OriginalMlfb) && string.Equals(SubstituteMlfb, other.SubstituteMlfb) && string.Equals(Flag, other.Flag);
        }

        public override int GetHashCode()
        {
            // Combines the three hashes with multiply-by-397 and XOR. A null field contributes 0.
            return ((OriginalMlfb != null ? OriginalMlfb.GetHashCode() : 0) * 397 ^ (SubstituteMlfb != null ? SubstituteMlfb.GetHashCode() : 0)) * 397 ^ (Flag != null ? Flag.GetHashCode() : 0);
        }
    }
}
