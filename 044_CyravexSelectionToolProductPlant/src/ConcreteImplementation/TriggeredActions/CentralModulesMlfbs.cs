/*
 * Narrows the mlfbs offered in each row of the central modules' Modules list, using the shared
 * module-mlfb base action. This class supplies that base with the rows to visit, the control
 * device type, and the article groups to forbid for each module type. Each candidate must then
 * pass IsAllowed, which reads the row's scope option. Outside the other-modules table, a module
 * must not be in a communication group, must carry a signal-count property, and must be failsafe
 * exactly when the scope is the failsafe table. Inside that table, failsafe modules pass only
 * while the failsafe option is set.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CentralModulesMlfbs : ModuleMlfbsBaseTriggeredAction
    {
        public CentralModulesMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        /// <summary>
        /// This single list name is used both to collect rows in GetAllModuleRows and to decide
        /// which lists IgnoreModuleList skips.
        /// </summary>
        private static IEnumerable<string> ModuleListNames
        {
            get
            {
                yield return "Modules";
            }
        }

        protected override string SystemOptionName
        {
            get
            {
                return StructureNames.System.Control;
            }
        }

        protected override IEnumerable<string> FilterMlfbs(IGraph model, UserSelectionConfiguratorListElement moduleRow, IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => IsAllowed(model, moduleRow, mlfb));
        }

        protected override IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model)
        {
            // Rows of every named list are flattened in their ordered sequence, and ToList
            // evaluates the query once so callers don't walk the structure again.
            return ModuleListNames.Select(name => UserSelectionStructureHelper.GetListOnPage(model, StructureNames.CentralModules.Name, name))
                                  .SelectMany(list => UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list))
                                  .ToList();
        }

        protected override IEnumerable<string> GetAllowedArticleGroups(string moduleType)
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Cpu, AsInterface and Signalboard are always forbidden. A DigitalInputOutput module type
        /// keeps its own group but forbids AnalogInputOutput, and the reverse holds for
        /// AnalogInputOutput; any other type forbids both.
        /// </summary>
        protected override IEnumerable<string> GetForbiddenArticleGroups(string moduleType)
        {
            yield return "Cpu";
            yield return "AsInterface";
            yield return "Signalboard";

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
            return model.GetSelectedControlDeviceType();
        }

        private bool HasSignalCountProperty(string mlfb)
        {
            return DatabaseMappings.SignalCountProperties.Any(propertyName => ServiceWrapper.HasProperty(mlfb, propertyName));
        }

        protected override bool IgnoreModuleList(IGraph model, UserSelectionConfiguratorList moduleList)
        {
            return !ModuleListNames.Contains(moduleList.Name);
        }

        private bool IsAllowed(IGraph model, UserSelectionConfiguratorListElement moduleRow, string mlfb)
        {
            var scopeOption = model.GetModuleScopeOption(moduleRow);
            var otherModulesScope = scopeOption.Value == Constants.TableNames.OtherModulesTable;
            if (!otherModulesScope && DatabaseMappings.CommunicationArticleGroups.Any(articleGroup => ServiceWrapper.IsMemberOfArticleGroup(mlfb, articleGroup)))
            {
                return false;
            }
            if (!otherModulesScope && !HasSignalCountProperty(mlfb))
            {
                return false;
            }
            var mlfbIsFailsafe = ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Failsafe");
            if (otherModulesScope)
            {
                var isFailsafeCheckbox = model.GetFailsafeOption();
                var isFailsafe = isFailsafeCheckbox.Value;
                return !mlfbIsFailsafe || isFailsafe;
            }
            // For example, a failsafe-table scope with a Failsafe mlfb gives true == true and is
            // allowed, while an IO-table scope with the same mlfb gives false == true and is
            // rejected.
            return (scopeOption.Value == Constants.TableNames.FailsafeModulesTable) == mlfbIsFailsafe;
        }
    }
}
