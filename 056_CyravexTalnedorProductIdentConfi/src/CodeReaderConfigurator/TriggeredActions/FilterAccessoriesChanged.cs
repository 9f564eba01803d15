/*
 * Reacts to changes of the filter or lens cover options by marking a lens cover article as
 * conflicting and showing or hiding a conflict notice. Execute reads the filter option and hands a
 * visible filter with a value to ChangeProtectionTubesArticles. That method marks the secondary
 * article as conflicting only when the filter holds the primary article number. The notice is then
 * shown only when the lens cover holds that marked secondary article.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class FilterAccessoriesChanged : IdentTriggeredActionBase
    {
        private const string LensProtectionPrimaryArticleNumber = "6GF3440-8CX3";
        private const string LensProtectionSecondaryArticleNumber = "6GF3440-8AC12";

        public FilterAccessoriesChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Filter";
                yield return "LensCover";
            }
        }

        private void ChangeProtectionTubesArticles(UserSelectionConfiguratorOptionalString filterOption, IGraph model)
        {
            var lensCoverOption = CodeReaderStructureHelper.GetLensCoverOption(model);
            // Any other filter value passes an empty list. For example, filter 6GF3440-8CX3 gives
            // the conflict list {6GF3440-8AC12}.
            SetConflictingValues(lensCoverOption, ((string)filterOption.Value == LensProtectionPrimaryArticleNumber) ? new List<string> { LensProtectionSecondaryArticleNumber } : new List<string>());
            // This runs after SetConflictingValues, so the visibility check reads the conflict
            // list just set.
            CodeReaderStructureHelper.GetFiltersLensCoverConflictOption(model).Visible = IsLensProtectionMv440SelectedAndConflict(lensCoverOption);
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var filterOption = CodeReaderStructureHelper.GetFiltersOption(model);
            // A missing, hidden or empty filter option clears conflict marks and hides the
            // notice before returning.
            if (filterOption == null || !filterOption.Visible || !filterOption.HasValue)
            {
                SetConflictingValues(CodeReaderStructureHelper.GetLensCoverOption(model), new List<string>());
                CodeReaderStructureHelper.GetFiltersLensCoverConflictOption(model).Visible = false;
                return;
            }

            ChangeProtectionTubesArticles(filterOption, model);
        }

        /// <summary>
        /// Returns true only when the lens cover holds the secondary article and that article is in
        /// its conflict list. An empty lens cover gives false.
        /// </summary>
        private static bool IsLensProtectionMv440SelectedAndConflict(UserSelectionConfiguratorOptionalString lensCoverOption)
        {
            if (!lensCoverOption.HasValue || lensCoverOption.Value != LensProtectionSecondaryArticleNumber)
            {
                return false;
            }

            return lensCoverOption.ConflictingValues.Contains(LensProtectionSecondaryArticleNumber);
        }
    }
}
