/*
 * Pairs a source string with RecommendationTarget entries; the constructor sets only Source, so
 * Targets stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Business.ValueObjects
{
    [DebuggerDisplay("Source={" + nameof(Source) + "}, TargetCount={" + nameof(Targets) + "}")]
    public class Recommendation
    {
        public Recommendation(string source)
        {
            Source = source;
        }
        public string Source { get; set; }
        public IEnumerable<RecommendationTarget> Targets { get; set; }
    }
}
