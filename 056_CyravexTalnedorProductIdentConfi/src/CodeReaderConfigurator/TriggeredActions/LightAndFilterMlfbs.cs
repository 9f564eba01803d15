/*
 * Refreshes the internal light, external light, external light cable, external light holder and
 * filter options when the CodeReaderMlfb trigger fires, starting from the articles the service
 * reports for the selected stationary reader. Execute fetches that article list once and passes it
 * to UpdateElement and UpdateExternalLightsOptions. Each of these filters the list by article
 * group, sets the option's Visible flag from whether anything remained, and hands the result to
 * SetAvailableValuesAndTrySelectValue. The external light path goes one level deeper: the articles
 * related to each light are split into cables and everything else, and everything else feeds the
 * holder option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
	internal class LightAndFilterMlfbs : IdentTriggeredActionBase
	{
		public LightAndFilterMlfbs( ServiceWrapper serviceWrapper, IModelInitializer modelInitializer )
			:base( serviceWrapper, modelInitializer )
		{
		}

		
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "CodeReaderMlfb";
			}
		}

		public override void Execute( IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions )
		{
			var readerOption = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);

			// When the reader option is hidden or empty, nothing below runs, so the light and
			// filter options keep their previous values and visibility.
			if ( !( readerOption.Visible ) || !( readerOption.HasValue ) )
			{
				return;
			}

			// The list is materialised once because it is filtered three separate times below.
			var unfilteredArticles = ServiceWrapper.GetArticlesForSingleArticle(( readerOption ).Value).ToList();

			UpdateElement(CodeReaderStructureHelper.GetInternalLightsOption(model), unfilteredArticles, "InternalLight");

			UpdateExternalLightsOptions(model, unfilteredArticles);			

			UpdateElement(CodeReaderStructureHelper.GetFiltersOption(model), unfilteredArticles, "Filter");
		}

		void UpdateExternalLightsOptions( IGraph model, List<string> unfilteredArticles )
		{
			var externalLightsOption = CodeReaderStructureHelper.GetExternalLightsOption(model);

			List<string> lights = unfilteredArticles
				.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "ExternalLight"))
				.ToList();

			externalLightsOption.Visible = lights.Any();

			SetAvailableValuesAndTrySelectValue(externalLightsOption, lights);

			var lightCableArticles = lights
				.SelectMany(mlfb => ServiceWrapper.GetArticlesForSingleArticle(mlfb))
				.Distinct()
				.ToList();

			var lightCables = lightCableArticles.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "ExternalLightCable")).ToList();

			var externalLightsCablesOption = CodeReaderStructureHelper.GetExternalLightsCablesOption(model);

			externalLightsCablesOption.Visible = lightCables.Any();

			SetAvailableValuesAndTrySelectValue(externalLightsCablesOption, lightCables);

			var lightHolder = CodeReaderStructureHelper.GetExternalLightsHolderOption(model);

			// The holder candidates are whatever the lights relate to that is not in the
			// ExternalLightCable group; for example, related articles {A, B, C} with cables {B}
			// give holders {A, C}.
			var remainingLightHolder = lightCableArticles.Except(lightCables).ToList();

			lightHolder.Visible = remainingLightHolder.Any();

			SetAvailableValuesAndTrySelectValue(lightHolder, remainingLightHolder);

		}

		/// <summary>
		/// Offers the group's members from the reader's articles plus every article related to
		/// them, sorted by string. For example, direct members {F2, F1} that relate to {X} yield
		/// {F1, F2, X}. The option is hidden when the combined list is empty.
		/// </summary>
		void UpdateElement( UserSelectionConfiguratorOptionalString element, List<string> unfilteredArticles, string groupName)
		{
			var directArticles = unfilteredArticles
				.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, groupName))
				.ToList();

			var indirectArticle = directArticles
				.SelectMany(mlfb => ServiceWrapper.GetArticlesForSingleArticle(mlfb))
				.Distinct();

			var andArticles = directArticles.Concat(indirectArticle).OrderBy(mlfb => mlfb).ToList();
			element.Visible = andArticles.Any();

			SetAvailableValuesAndTrySelectValue(element, andArticles);
		}
	}
}
