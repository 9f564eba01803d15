/*
 * Builds smart filter groups from the "SmartFilters" Context of a device type's XML and tests
 * filter criteria against per-article technical properties. GetFiltersForArticlesInDeviceType
 * loads the XML, finds that context, and for each SmartFilterGroup builds its categories and their
 * criteria. A criterion with PmdType "bool" becomes a single criterion without a value, while any
 * other becomes one criterion per distinct non-empty value found among
 * filterParameter.MlfbsToFilter. Article properties are keyed first by MLFB and then by TAK. An
 * article passes filtering only when it meets every active criterion, and
 * HasArticlesSatisfyingAdditionalCriterion reuses that filtering to test one further criterion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
	/// <summary>
	/// Implementiert die Geschaeftslogik fuer den Smart Filter. Der Service erstellt alle moeglichen Filter aus den Geraete-XML-Dateien fuer den
	/// aktuellen Controller und filtert alle moegliche Artikelnummern, die anhand der gesetzten Filter uebrigbleiben. Ausserdem stellt
	/// er Informationen bereit, anhand derer entschieden werden kann, ob ein weiterer Filter ueberhaupt Sinn macht, d.h. ob noch Artikel
	/// uebring wuerden, wenn man diesen Filter noch anwendet.
	/// </summary>
	public class SmartFilterService : ISmartFilterService
	{
		/// <summary>
		/// An unknown MLFB throws SmartFilterException in the lookup, and an article that lacks the
		/// TAK fails. An empty criterion value acts as a yes/no test that passes on "ja" or "yes".
		/// An empty article value passes only for a "yes" or "ja" criterion. Otherwise the
		/// comparison is case-insensitive, and only the article side is trimmed, so criterion "24
		/// V" matches article " 24 v ".
		/// </summary>
		private bool ArticleSatisfiesFilterCriterion(string mlfb,
			Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties, SmartFilterCriterion filterCriterion)
		{
			var technicalPropertiesForArticle = GetTechnicalPropertiesForArticle(mlfb, articleProperties);
			if (!technicalPropertiesForArticle.ContainsKey(filterCriterion.PmdTak))
			{
				return false;
			}

			var filterCriterionValue =
				filterCriterion.Value.AsDisplayValue().ToLower();
			var value =
				technicalPropertiesForArticle[filterCriterion.PmdTak].AsDisplayValue().Trim().ToLower();
			if (string.IsNullOrEmpty(filterCriterionValue))
			{
				return value == "ja" || value == "yes";
			}
			if (string.IsNullOrEmpty(value))
			{
				return filterCriterionValue == "yes" || filterCriterionValue == "ja";
			}
			return value == filterCriterionValue;
		}

		private bool ArticleSatisfiesFilterSettings(string mlfb, Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties, IEnumerable<SmartFilterCriterion> activeFilterCriteria)
		{
			// With no criteria, All returns true, so every article passes.
			return activeFilterCriteria.All(fc => ArticleSatisfiesFilterCriterion(mlfb, articleProperties, fc));
		}

		private static IEnumerable<SmartFilterCriterion> FilterCriteriaForDistinctValues(string pmdTak,
			string description, string comment, SmartFilterServiceParameter filterParameter)
		{
			// Collects the property pairs of the articles being filtered, groups them by TAK, and
			// keeps only the group for pmdTak.
			var technicalValues = filterParameter.ArticleProperties
				.Where(prop => filterParameter.MlfbsToFilter.Contains(prop.Key))
				.SelectMany(kvp => kvp.Value)
				.GroupBy(val => val.Key)
				.FirstOrDefault(grouping => grouping.Key == pmdTak);

			// When no filtered article has this TAK, a warning is logged and no criteria are
			// produced, so the category ends up without entries for it.
			if (technicalValues == null)
			{
				ServiceLocator.Current.GetInstance<ILogger>().Warning("No technical data found for TAK " + pmdTak, pmdTak);
				return Enumerable.Empty<SmartFilterCriterion>();
			}

			// Sorting by display-text length and then by the text itself gives a numeric-looking
			// order for plain integers. For example, "24", "5", "110" become "5", "24", "110".
			// Empty display values are dropped.
			var allValues = technicalValues
				.Select(kvp => kvp.Value)
				.Distinct()
				.Where(val => !string.IsNullOrEmpty(val.AsDisplayValue()))
				.OrderBy(val => val.AsDisplayValue().Length)
				.ThenBy(val => val.AsDisplayValue());

			return allValues.Select(value => new SmartFilterCriterion(pmdTak, description, comment, value));
		}

		private static IEnumerable<SmartFilterGroup> FilterGroupsFromXml(IEnumerable<XElement> groups, SmartFilterServiceParameter filterParameter)
		{
			var filterGroups = new List<SmartFilterGroup>();

			foreach (var groupXml in groups)
			{
				var filterGroup = GetSmartFilterGroupFromXml(groupXml);
				filterGroup.FilterCategories = GetSmartFilterCategoriesForGroup(groupXml, filterParameter).ToList();

				filterGroups.Add(filterGroup);
			}

			return filterGroups;
		}

		/// <summary>
		/// The attributes are passed to the constructor in this order: Description, PmdTak,
		/// PmdProductGroupId, Comment, the parsed visibility, CategoryType, and SelectionType.
		/// </summary>
		private static SmartFilterCategory GetFilterCategoryFromXml(XElement filterCategoryXml, SmartFilterServiceParameter filterParameter)
		{
			var nameAttr = filterCategoryXml.Attribute("Description");
			var pmdProductGroupIdAttr = filterCategoryXml.Attribute("CategoryType");
			var commentAttr = filterCategoryXml.Attribute("Comment");
			var categoryVisibilityAttr = filterCategoryXml.Attribute("CategoryVisibility");
			var selectionTypeAttr = filterCategoryXml.Attribute("SelectionType");
			var pmdTakAttr = filterCategoryXml.Attribute("PmdProductGroupId");
			var pmdTypeAttr = filterCategoryXml.Attribute("PmdTak");

			// All seven attributes are required, and a missing one throws with the element's XML
			// in the message.
			if (nameAttr == null || pmdProductGroupIdAttr == null || commentAttr == null || categoryVisibilityAttr == null || pmdTakAttr == null || pmdTypeAttr == null || selectionTypeAttr == null)
			{
				throw new SmartFilterServiceException("Missing SmartFilterCategory data for context " + filterCategoryXml);
			}

			var criteria = GetFilterCriteriaFromXml(filterCategoryXml.Descendants("SmartFilterCriterion"), filterParameter);

			SmartFilterCategory.SmartFilterCategoryVisibility visibility;
			// The result of TryParse is ignored, so a value that cannot be parsed leaves
			// visibility at the enum's default.
			Enum.TryParse(categoryVisibilityAttr.Value, out visibility);

			return new SmartFilterCategory(nameAttr.Value, pmdTypeAttr.Value, pmdTakAttr.Value, commentAttr.Value, visibility, pmdProductGroupIdAttr.Value, selectionTypeAttr.Value, criteria);
		}

		private static IEnumerable<SmartFilterCriterion> GetFilterCriteriaFromXml(IEnumerable<XElement> criteriaXml, SmartFilterServiceParameter filterParameter)
		{
			return criteriaXml.SelectMany(xmlCriterion => GetFilterCriterionFromXml(xmlCriterion, filterParameter));
		}

		private static IEnumerable<SmartFilterCriterion> GetFilterCriterionFromXml(XElement smartFilterCriterionXml, SmartFilterServiceParameter filterParameter)
		{
			var nameAttr = smartFilterCriterionXml.Attribute("Description");
			var commentAttr = smartFilterCriterionXml.Attribute("Comment");
			var pmdTakAttr = smartFilterCriterionXml.Attribute("PmdTak");
			var pmdTypeAttr = smartFilterCriterionXml.Attribute("PmdType");
			// All four attributes are required, and a missing one throws with the element's XML in
			// the message.
			if (nameAttr == null || commentAttr == null || pmdTakAttr == null || pmdTypeAttr == null)
			{
				throw new SmartFilterServiceException("Missing SmartFilterCriterion data for context " + smartFilterCriterionXml);
			}

			// Only the exact lowercase text "bool" selects the single valueless criterion. Any
			// other PmdType expands into value criteria built from the article data.
			if (pmdTypeAttr.Value == "bool")
			{
				return new[] { new SmartFilterCriterion(pmdTakAttr.Value, nameAttr.Value, commentAttr.Value) };
			}

			return FilterCriteriaForDistinctValues(pmdTakAttr.Value, nameAttr.Value, commentAttr.Value, filterParameter);
		}

		public IEnumerable<string> GetFilteredArticles(IEnumerable<string> mlfbsToFilter, Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties,
			IEnumerable<SmartFilterCriterion> activeFilterCriteria)
		{
			// With no active criteria, the input sequence is returned unchanged.
			if (!activeFilterCriteria.Any())
			{
				return mlfbsToFilter;
			}

			// Where is lazy, so the check runs only when the caller enumerates. At that time
			// articleProperties must contain every MLFB, or SmartFilterException is thrown.
			return mlfbsToFilter.Where(mlfb => ArticleSatisfiesFilterSettings(mlfb, articleProperties, activeFilterCriteria));
		}

		/// <summary>
		/// Builds every group and then returns the first whose CatalogPosition equals the
		/// parameter's position. If none matches, it returns null.
		/// </summary>
		public SmartFilterGroup GetFilterForDeviceTypeAtCatalogPosition(DeviceType deviceType, SmartFilterServiceParameter filterParameter)
		{
			return
				GetFiltersForArticlesInDeviceType(deviceType, filterParameter)
					.FirstOrDefault(sm => sm.CatalogPosition == filterParameter.CatalogPosition);
		}

		public IEnumerable<SmartFilterGroup> GetFiltersForArticlesInDeviceType(DeviceType deviceType, SmartFilterServiceParameter filterParameter)
		{
			var deviceFamilyName = deviceType.DeviceFamily.Name;
			var deviceTypeName = deviceType.Name;

			// An empty path throws ArgumentException. The XML is loaded from disk on every call,
			// with no caching.
			var deviceXmlPath = XmlService.GetXmlFilePathByDeviceType(deviceFamilyName, deviceTypeName);
			if (string.IsNullOrEmpty(deviceXmlPath))
			{
				throw new ArgumentException("No device XML found for device type " + deviceType);
			}

			var rootElement = XDocument.Load(deviceXmlPath).Root;
			if (rootElement == null)
			{
				throw new SmartFilterServiceException("No DeviceType element found in Device XML!");
			}

			var smartFilterContext = GetSmartFilterContext(rootElement);

			// A device XML without a SmartFilters context yields no groups rather than an error.
			return smartFilterContext == null ? Enumerable.Empty<SmartFilterGroup>()
			                                  : FilterGroupsFromXml(smartFilterContext.Descendants("SmartFilterGroup"), filterParameter);
		}

		private static IEnumerable<SmartFilterCategory> GetSmartFilterCategoriesForGroup(XElement groupXml, SmartFilterServiceParameter filterParameter)
		{
			return groupXml.Descendants("SmartFilterCategory")
				.Select(xmlCat => GetFilterCategoryFromXml(xmlCat, filterParameter));
		}

		private static XElement GetSmartFilterContext(XElement rootElement)
		{
			// Matches a Context by its Type attribute value "SmartFilters" and takes only the
			// first match in document order.
			var smartFilterContext = rootElement.Descendants("Context").FirstOrDefault(context => context.Attributes("Type").Any(att => att.Value == "SmartFilters"));
			return smartFilterContext;
		}

		private static SmartFilterGroup GetSmartFilterGroupFromXml(XElement groupXml)
		{
			var nameAttr = groupXml.Attribute("Name");
			var filterTypeAttr = groupXml.Attribute("FilterType");
			var catalogPositionAttr = groupXml.Attribute("CatalogPosition");
			var catalogPathAttr = groupXml.Attribute("CatalogPath");
			// All four attributes are required. CatalogPosition is kept as text and compared later
			// in GetFilterForDeviceTypeAtCatalogPosition.
			if (nameAttr == null || filterTypeAttr == null || catalogPositionAttr == null || catalogPathAttr == null)
			{
				throw new SmartFilterServiceException("Missing SmartFilterGroup data for context " + groupXml);
			}

			return new SmartFilterGroup(nameAttr.Value, filterTypeAttr.Value, catalogPathAttr.Value, catalogPositionAttr.Value);
		}

		public Dictionary<string, ValueWithUnit> GetTechnicalPropertiesForArticle(string mlfb,
																								Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties)
		{
			if (!articleProperties.ContainsKey(mlfb))
			{
				throw new SmartFilterException("Invalid MLFB specified");
			}

			return articleProperties[mlfb];
		}

		public bool HasArticlesSatisfyingAdditionalCriterion(IEnumerable<string> mlfbsToFilter,
			Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties, IEnumerable<SmartFilterCriterion> currentFilterCriteria,
			SmartFilterCriterion additionalFilterCriterion)
		{
			// Union appends the extra criterion to the current ones. Any stops at the first
			// article that passes, so the whole set is not filtered.
			return GetFilteredArticles(mlfbsToFilter, articleProperties, currentFilterCriteria.Union(new[] { additionalFilterCriterion }))
				.Any();
		}
	}
}
