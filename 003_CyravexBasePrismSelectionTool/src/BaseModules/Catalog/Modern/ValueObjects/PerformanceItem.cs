/*
 * Pairs an article with a rating equal to the maximum minus the requirement, with a floor of 1.
 * For example, max 10 with requirement 4 gives 6, and requirement 12 gives 1.
 */
using System;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
	public class PerformanceItem
	{
		internal readonly Article Article;

		public PerformanceItem(Article article, double performanceRequirement, double performanceRatingMax)
		{
			Article = article;
			PerformanceRatingMax = performanceRatingMax;
			var value = Math.Max(PerformanceRatingMax - performanceRequirement, 1);
			PerformanceRating = value;
		}

        public double PerformanceRating { get; }
        public double PerformanceRatingMax { get; }
	}
}
