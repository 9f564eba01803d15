/*
 * Treats two features as equal when their Id strings match, ignoring names and extra information;
 * the compare table uses it to merge feature lists.
 */
using System.Collections.Generic;

namespace Cyravex.Base.VersionCompare.ValueObjects
{
    class FeatureComparer : IEqualityComparer<Feature>
    {
        public bool Equals(Feature feature1, Feature feature2)
        {
            return feature1.Id == feature2.Id;
        }

        public int GetHashCode(Feature feature)
        {
            return feature.Id.GetHashCode();
        }
    }
}
