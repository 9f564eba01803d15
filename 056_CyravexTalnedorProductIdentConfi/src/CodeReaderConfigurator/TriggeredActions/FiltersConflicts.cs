/*
 * Marks filters that conflict with the chosen lights and toggles a filter-lights conflict notice.
 * Two builder methods each return a deferred action or null. The internal-lights builder returns
 * an action only when the selected light has InfraredLight set to true; the external-lights
 * builder returns one whenever any external light is selected. Execute clears conflicts when
 * neither action applies, writes the union when both apply, and otherwise runs the single action.
 * It then shows the notice only if the filter 6GF3440-8CX3 is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class FiltersConflicts : IdentTriggeredActionBase
    {
        public FiltersConflicts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "InternalLights";
                yield return "ExternalLights";
                yield return "Filter";
            }
        }

        /// <summary>
        /// Only the visibility of the notice option is changed; its content is untouched.
        /// </summary>
        private void ActivatetFilteLightsConflict(IGraph model, bool show)
        {
            UserSelectionConfiguratorBusinessObject filteLightsOption = CodeReaderStructureHelper.GetFilteLightsConflictOption(model);
            filteLightsOption.Visible = show;
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString filtersOption = CodeReaderStructureHelper.GetFiltersOption(model);

            Action checkInternalLightsAndFilterConflict = GetInternalLightsAndFilterConflictAction(model);
            Action checkExternalLightsAndFilterConflict = GetExternalLightsAndFilterConflictAction(model);

            // With no lights chosen, every earlier conflict is cleared and the notice is hidden,
            // regardless of the selected filter.
            if (checkInternalLightsAndFilterConflict == null && checkExternalLightsAndFilterConflict == null)
            {
                SetConflictingValues(filtersOption, Enumerable.Empty<string>());
                ActivatetFilteLightsConflict(model, false);
                return;
            }

            // Both actions write conflicting values to the same filter option, so when both lights
            // are set the combined conflicts are written at once.
            if (checkInternalLightsAndFilterConflict != null && checkExternalLightsAndFilterConflict != null)
            {
                // Union removes duplicates. For example, if 6GF3440-8CX3 is itself an available
                // filter whose InfraredFilter property is false, it appears only once.
                SetConflictingValues(filtersOption, GetInfraredConflictingFilters(filtersOption)
                    .Union(filtersOption.AvailableValues.Where(id => id == "6GF3440-8CX3")));
            }
            else
            {
                // Exactly one of these is non-null here, so exactly one call runs.
                checkInternalLightsAndFilterConflict?.Invoke();
                checkExternalLightsAndFilterConflict?.Invoke();
            }

            // The notice depends only on the selected filter, not on which lights led to the
            // conflict check.
            ActivatetFilteLightsConflict(model, IsBuiltinRinglightSelect(model));
        }

        /// <summary>
        /// Any external light selection counts; its value is not inspected.
        /// </summary>
        private Action GetExternalLightsAndFilterConflictAction(IGraph model)
        {
            UserSelectionConfiguratorOptionalString externalLightsOption = CodeReaderStructureHelper.GetExternalLightsOption(model);

            if (!externalLightsOption.HasValue) return null;

            UserSelectionConfiguratorOptionalString filtersOption = CodeReaderStructureHelper.GetFiltersOption(model);
            // Deferred query, evaluated against the available values only when the returned action
            // runs.
            var conflictingFilters = filtersOption.AvailableValues.Where(id => id == "6GF3440-8CX3");

            return () => SetConflictingValues(filtersOption, conflictingFilters);
        }

        private Action GetInternalLightsAndFilterConflictAction(IGraph model)
        {
            UserSelectionConfiguratorOptionalString internalLightsOption = CodeReaderStructureHelper.GetInternalLightsOption(model);
            UserSelectionConfiguratorOptionalString filtersOption = CodeReaderStructureHelper.GetFiltersOption(model);

            if (!internalLightsOption.HasValue) return null;

            var value = ServiceWrapper.ProductService.GetPropertyValueById(internalLightsOption.Value, "InfraredLight", false);
            // Check for !IsNull as logic is inverted; by default "no infrared" is available unless specified differently
            if (value.IsNull || !value.AsBool()) return null;

            var conflictingInfraRedFilters = GetInfraredConflictingFilters(filtersOption);

            return () => SetConflictingValues(filtersOption, conflictingInfraRedFilters);
        }

        /// <summary>
        /// Filters with no InfraredFilter property are not treated as conflicting; only an explicit
        /// false counts. The query is deferred, so the product service is asked once per available
        /// value each time the result is enumerated.
        /// </summary>
        private IEnumerable<string> GetInfraredConflictingFilters(UserSelectionConfiguratorOptionalString filtersOption)
        {
            return filtersOption.AvailableValues.Where(mlfb =>
            {
                var infraredFilter = ServiceWrapper.ProductService.GetPropertyValueById(mlfb, "InfraredFilter", false);
                return !infraredFilter.IsNull && !infraredFilter.AsBool();
            });
        }

        /// <summary>
        /// False when no filter is selected.
        /// </summary>
        private bool IsBuiltinRinglightSelect(IGraph model)
        {
            UserSelectionConfiguratorOptionalString filtersOption = CodeReaderStructureHelper.GetFiltersOption(model);

            return filtersOption.HasValue && (filtersOption.Value == "6GF3440-8CX3");
        }
    }
}
