/*
 * Supplies the page-specific hooks of ModuleMlfbsBaseTriggeredAction for the units outside the
 * cabinet. These are the outside periphery system option and its device type, the module rows of
 * all outside units, and the article groups to exclude for each module type. They also include the
 * rule that only module lists of outside units count. Candidate MLFBs are narrowed per row by the
 * inherited IsAllowedInScope check against that row's scope.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Filters the module order numbers of the units outside the cabinet by the selected periphery and by
    /// each row's scope.
    /// </summary>
    internal class DecentralModulesOutsideMlfbs : ModuleMlfbsBaseTriggeredAction
    {
        public DecentralModulesOutsideMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        protected override string SystemOptionName
        {
            get
            {
                return StructureNames.System.PeripheryOutside;
            }
        }

        protected override IEnumerable<string> FilterMlfbs(IGraph model, UserSelectionConfiguratorListElement moduleRow, IEnumerable<string> mlfbs)
        {
            // Where is lazy, so IsAllowedInScope runs for each MLFB only when the result is
            // enumerated, against the model as it is then.
            return mlfbs.Where(mlfb => IsAllowedInScope(model, moduleRow, mlfb));
        }

        protected override IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model)
        {
            // All module rows of all units on the outside decentral page, unit by unit.
            return StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameOutside);
        }

        protected override IEnumerable<string> GetAllowedArticleGroups(string moduleType)
        {
            // An empty sequence for every module type; only the forbidden groups depend on the
            // type.
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// CPUs and AS-i masters are chosen elsewhere; mixed input/output modules only for a mixed
        /// module type.
        /// </summary>
        protected override IEnumerable<string> GetForbiddenArticleGroups(string moduleType)
        {
            // An iterator producing the groups on enumeration. E.g.
            // "PlantConfigurator.ModuleTypes.AnalogInputOutput" yields "Cpu", "AsInterface" and
            // "DigitalInputOutput", while any non-mixed type yields all four.
            yield return "Cpu";
            yield return "AsInterface";
            if (moduleType != "PlantConfigurator.ModuleTypes.DigitalInputOutput")
            {
                yield return "DigitalInputOutput";
            }
            if (moduleType != "PlantConfigurator.ModuleTypes.AnalogInputOutput")
            {
                yield return "AnalogInputOutput";
            }
        }

        protected override string GetSelectedSystemDeviceType(IGraph model)
        {
            // The device type mapped from the outside periphery choice, or null while nothing
            // mappable is chosen.
            return StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
        }

        /// <summary>
        /// Only the module lists of the units on this page.
        /// </summary>
        protected override bool IgnoreModuleList(IGraph model, UserSelectionConfiguratorList moduleList)
        {
            // Lists other than unit module lists are ignored before any parent lookup, so the cast
            // below only meets unit module lists.
            if (moduleList.Name != StructureNames.Unit.UnitModules)
            {
                return true;
            }

            // Climbs from the module list to its unit and from there to the unit's page. A unit of
            // the inside page makes its module list ignored here.
            var unit = (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, moduleList);
            return StructureHelper.GetPageOfUnit(model, unit).Name != StructureNames.DecentralModules.NameOutside;
        }
    }
}
