/*
 * Loads recommendation data from Recommendations.xml in the "Other" resource folder on a
 * background task that the constructor starts, and GetRecommendations returns it. Until the task's
 * continuation stores the parsed list, callers get the initial empty list. Parsing creates a
 * Recommendation for each Recommendation element with a non-empty Source and attaches its Target
 * entries. Read or parse errors are logged and produce an empty list instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.ValueObjects;
using Cyravex.Logging;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
	public class RecommendationXmlService : IRecommendationXmlService
	{
		private readonly ILogger _logger;
		private readonly IXmlResourceService _xmlResourceService;
		public const string RecommendationsXmlFile = "Recommendations.xml";
		private const string RecommendationsPath = "Other";
		/// <summary>
		/// Starts as an empty list so GetRecommendations never returns null, even before loading
		/// finishes. The continuation later replaces it as a whole reference.
		/// </summary>
		IEnumerable<Recommendation> _recommendationDatas = new List<Recommendation>();

		private struct Xml
		{
			public struct Attributes
			{
				public const string Source = "Source";
				public const string Id = "Id";
				public const string Family = "Family";
				public const string WeightedCount = "WeightedCount";
				public const string SiemensCount = "SiemensCount";
				public const string TotalCount = "TotalCount";
			}

			public struct Elements
			{
				public const string Recommendations = "Recommendations";
				public const string Recommendation = "Recommendation";
				public const string Target = "Target";
			}
		}

		public RecommendationXmlService(IXmlResourceService xmlResourceService, ILogger logger)
		{
			_xmlResourceService = xmlResourceService;
			_logger = logger;
			PrepareRecommendationDatasLoading();
		}

		/// <summary>
		/// Returns the reference that is current at call time, so a call made right after
		/// construction can still see the empty initial list.
		/// </summary>
		public IEnumerable<Recommendation> GetRecommendations()
		{
			return _recommendationDatas;
		}

		/// <summary>
		/// A null element yields an empty list instead of throwing.
		/// </summary>
		private IEnumerable<RecommendationTarget> GetRecommendationTargets(XElement recommendationXml)
		{
			if (recommendationXml == null)
			{
				return new List<RecommendationTarget>();
			}

			var targets = new List<RecommendationTarget>();

			foreach (var targetXml in recommendationXml.Descendants(Xml.Elements.Target))
			{
				var target = new RecommendationTarget();

				var idAttribute = targetXml.Attribute(Xml.Attributes.Id)?.Value;
				// A Target without a non-empty Id is dropped completely. Family and the three
				// counts are optional extras on an accepted target.
				if (!string.IsNullOrEmpty(idAttribute))
				{
					target.Target = idAttribute.InternOrNull();

					var familyAttribute = targetXml.Attribute(Xml.Attributes.Family)?.Value;
					if (!string.IsNullOrEmpty(familyAttribute))
					{
						target.TargetFamily = familyAttribute.InternOrNull();
					}

					int intParse;
					// TryParse returns false for a missing attribute (null) or for non-numeric
					// text. For example, WeightedCount="abc" leaves the property at its default,
					// and the other counts are still read.
					if (int.TryParse(targetXml.Attribute(Xml.Attributes.WeightedCount)?.Value, out intParse))
					{
						target.WeightedCount = intParse;
					}

					if (int.TryParse(targetXml.Attribute(Xml.Attributes.SiemensCount)?.Value, out intParse))
					{
						target.SiemensCount = intParse;
					}

					if (int.TryParse(targetXml.Attribute(Xml.Attributes.TotalCount)?.Value, out intParse))
					{
						target.TotalCount = intParse;
					}

					targets.Add(target);
				}
			}

			return targets;
		}

		private IEnumerable<Recommendation> LoadRecommendationDatas(XmlReader recommendationReader)
		{
			// The null check sits outside the try block, so a null reader raises an exception
			// instead of being turned into an empty result by the catch.
			if (recommendationReader == null)
			{
				throw new ArgumentNullException(nameof(recommendationReader));
			}

			try
			{
				var recommendationXml = XElement.Load(recommendationReader);

				var recommendationsList = new List<Recommendation>();

				foreach (var recommendationXElement in recommendationXml.Descendants(Xml.Elements.Recommendation))
				{
					var source = recommendationXElement.Attribute(Xml.Attributes.Source)?.Value;

					if (!string.IsNullOrEmpty(source))
					{
						var recommendationData = new Recommendation(source)
						{
							Targets = GetRecommendationTargets(recommendationXElement)
						};
						recommendationsList.Add(recommendationData);
					}
				}

				return recommendationsList;
			}
			catch (Exception exception)
			{
				// Wraps the original error as the inner exception for the log, then returns an
				// empty list so the service keeps running without recommendations.
				_logger.Error(new Exception("Could not read recommendationDatas. Look at inner exception.", exception), this);
				return new List<Recommendation>();
			}
		}

		private void PrepareRecommendationDatasLoading()
		{
			// A missing file fails synchronously inside the constructor. Parse errors, by
			// contrast, surface only as a logged error from the background task.
			var recommendationsReader = _xmlResourceService.GetXmlReader(RecommendationsXmlFile, RecommendationsPath);
			if (recommendationsReader == null)
			{
				throw new Exception("No Recommendations.xml found.");
			}

			var recommendationsDataTask =
				Task.Factory.StartNew(() => LoadRecommendationDatas(recommendationsReader));

			recommendationsDataTask.ContinueWith(taskResult =>
			{
				if (taskResult == null)
				{
					return;
				}

				// Runs after the load task has finished, so Result does not block. It publishes
				// the parsed list by swapping the field reference.
				_recommendationDatas = taskResult.Result;
			});
		}
	}
}
