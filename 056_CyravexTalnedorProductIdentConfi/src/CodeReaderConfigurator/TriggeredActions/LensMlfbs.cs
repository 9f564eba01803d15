/*
 * Fills the lens option and the special lens accessory list from the articles linked to the
 * selected stationary reader. Both are hidden while no reader is selected. Otherwise lenses from
 * the Lens article group are offered in catalog order, and if there are none, the reader's
 * IntegratedObjectiveMlfb value becomes the only choice. The accessory list is refreshed with
 * SpecialLensAccessory articles on every path past the reader check.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class LensMlfbs : IdentTriggeredActionBase
    {
        public LensMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CodeReaderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var readerMlfbOption = CodeReaderStructureHelper.GetStationaryReaderMlfbOption(model);
            var lensMlfbOption = CodeReaderStructureHelper.GetLensMlfbOption(model);
            var specialAccessoryListOption = CodeReaderStructureHelper.GetSpecialLensAccessoryList(model);

            // A hidden reader option counts as unselected even when it still holds a value.
            bool isReaderSelected = readerMlfbOption.Visible && readerMlfbOption.HasValue;
            lensMlfbOption.Visible = isReaderSelected;
            specialAccessoryListOption.Visible = isReaderSelected;

            // On this early return the accessory list is hidden, but its content is left as it
            // was.
            if (!isReaderSelected)
                return;

            List<string> articles = ServiceWrapper.GetArticlesForSingleArticle(readerMlfbOption.Value).ToList();
            var availableLenses = articles.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Lens")).ToList();
            // Not materialised, so the group membership check runs again whenever
            // UpdateArticleList enumerates it.
            var specialLenses = articles.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "SpecialLensAccessory"));

            // Visibility now follows whether any lens exists, overriding the value set above.
            lensMlfbOption.Visible = availableLenses.Any();
            if (lensMlfbOption.Visible)
                SetAvailableValuesAndSelectValue(lensMlfbOption, ServiceWrapper.OrderByCatalog(availableLenses, "CodeReadingSystems"));
            else
            {
                var integratedObjective = ServiceWrapper.GetStringPropertyValue(readerMlfbOption.Value, "IntegratedObjectiveMlfb");
                if (string.IsNullOrEmpty(integratedObjective))
                {
                    // when neither exists...,
                    lensMlfbOption.Visible = false;
                    // The accessory list is updated before this return, so no old entries stay
                    // in it.
                    UpdateArticleList(model, specialAccessoryListOption, specialLenses);
                    return;
                }
                else
                {
                    // The lens option stays hidden on this path but holds the integrated objective
                    // as its single available value.
                    SetAvailableValuesAndSelectValue(lensMlfbOption, Enumerable.Repeat(integratedObjective, 1));
                }
            }
            UpdateArticleList(model, specialAccessoryListOption, specialLenses);
        }
    }
}
