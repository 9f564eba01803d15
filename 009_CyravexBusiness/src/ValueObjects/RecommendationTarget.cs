/*
 * Holds one recommended target with its family and three counts; the five-argument constructor
 * passes both strings through InternOrNull, while the parameterless constructor and the public
 * setters store values as given.
 */
using System.Diagnostics;

namespace Cyravex.Business.ValueObjects
{
    [DebuggerDisplay("Target={" + nameof(Target) + "}, TargetFamily={" + nameof(TargetFamily) + "}, Count={" + nameof(WeightedCount) + "}, SiemensCount={" + nameof(SiemensCount) + "}")]
    public class RecommendationTarget
    {
        public RecommendationTarget(string target, string targetFamily, int weightedCount, int siemensCount, int totalCount)
        {
            Target = target.InternOrNull();
            TargetFamily = targetFamily.InternOrNull();
            WeightedCount = weightedCount;
            SiemensCount = siemensCount;
            TotalCount = totalCount;
        }
        /// <summary>
        /// Leaves the strings null and the counts zero, so that properties can be set afterwards.
        /// </summary>
        public RecommendationTarget()
        {
        }
        public int SiemensCount { get; set; }
        public string Target { get; set; }
        public string TargetFamily { get; set; }
        public int TotalCount { get; set; }
        public int WeightedCount { get; set; }
    }
}
