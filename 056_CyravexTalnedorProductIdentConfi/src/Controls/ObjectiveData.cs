/*
 * Reads an objective's focal length and minimum distance from the product catalogue once, at
 * construction. Equality and hashing use only Mlfb, so two instances for the same article compare
 * equal.
 */
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Controls
{
    public class ObjectiveData
    {
        public ObjectiveData(IProductService productService, string mlfb)
        {
            Mlfb = mlfb;
            FocalLength = GetDoublePropertyValue(productService, mlfb, "FocalLength");
            MinDistance = GetDoublePropertyValue(productService, mlfb, "MinDistance");
        }

        public double FocalLength { get; }
        /// <summary>
        /// Computed on each read. For example, MinDistance 100 and FocalLength 25 give 2500 / 75 ≈
        /// 33.33. With double arithmetic, equal values give Infinity, or NaN when both are zero.
        /// </summary>
        public double ImageWidthForMinDistance => MinDistance * FocalLength / (MinDistance - FocalLength);
        public double MinDistance { get; }
        public string Mlfb { get; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type check is used, so a derived instance never equals a base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((ObjectiveData)obj);
        }
        protected bool Equals(ObjectiveData other)
        {
            return string.Equals(Mlfb, other.Mlfb);
        }
        private static double GetDoublePropertyValue(IProductService productService, string mlfb, string key)
        {
            return productService.GetArticlePropertyValue(mlfb, key).AsDouble();
        }
        public override int GetHashCode()
        {
            return Mlfb.GetHashCode();
        }

        /// <summary>
        /// Static object.Equals handles null operands first and then calls the override, so two
        /// nulls compare equal.
        /// </summary>
        public static bool operator ==(ObjectiveData left, ObjectiveData right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ObjectiveData left, ObjectiveData right)
        {
            return !Equals(left, right);
        }
    }
}
