using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Base for actions that offer the module order numbers of module rows: the articles of the
    /// row's module type (DatabaseMappings.ModuleTypeToArticleGroups) for the device type chosen
    /// in the system option, narrowed by allowed and forbidden article groups and by the subclass.
    /// </summary>
    internal abstract class ModuleMlfbsBaseTriggeredAction : TriggeredAction
    {
        protected ModuleMlfbsBaseTriggeredAction(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// The system option that chooses the device type of the rows.
        /// </summary>
        protected abstract string SystemOptionName { get; }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return SystemOptionName;
                yield return StructureNames.System.Failsafe;
                yield return StructureNames.CentralModules.Modules;
                yield return StructureNames.Unit.UnitModules;
                yield return StructureNames.ModuleRow.ModuleScope;
                yield return StructureNames.ModuleRow.ModuleType;
            }
        }

        protected abstract IEnumerable<string> FilterMlfbs(IGraph model, UserSelectionConfiguratorListElement moduleRow, IEnumerable<string> mlfbs);

        protected abstract IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model);

        /// <summary>
        /// An empty list adds no restriction.
        /// </summary>
        protected abstract IEnumerable<string> GetAllowedArticleGroups(string moduleType);

        protected abstract IEnumerable<string> GetForbiddenArticleGroups(string moduleType);

        protected abstract string GetSelectedSystemDeviceType(IGraph model);

        /// <summary>
        /// True for a changed module list whose rows this action does not handle.
        /// </summary>
        protected abstract bool IgnoreModuleList(IGraph model, UserSelectionConfiguratorList moduleList);

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var deviceType = GetSelectedSystemDeviceType(model);
            foreach (var moduleRow in GetModuleRowsToUpdate(model, changedOptions.ToList()))
            {
                var mlfbOption = StructureHelper.GetMlfbOption(model, moduleRow);
                SetAvailableValuesAndSelectValue(mlfbOption, GetAvailableMlfbs(model, moduleRow, deviceType));
            }
        }

        /// <summary>
        /// The failsafe rules every module table follows: failsafe articles only in the failsafe
        /// table and non-failsafe ones in the I/O table; in the other modules table failsafe
        /// articles only while failsafe is chosen. Outside the other modules table an article needs
        /// a signal count and must not be a communication article.
        /// </summary>
        protected bool IsAllowedInScope(IGraph model, UserSelectionConfiguratorListElement moduleRow, string mlfb)
        {
            var scopeOption = StructureHelper.GetModuleScopeOption(model, moduleRow);
            var otherModulesScope = scopeOption.ValueIsEqualTo(Constants.TableNames.OtherModulesTable);
            var mlfbIsFailsafe = ServiceWrapper.IsFailsafe(mlfb);
            if (otherModulesScope)
            {
                return !mlfbIsFailsafe || StructureHelper.IsFailsafeSelected(model);
            }

            if (ServiceWrapper.IsMemberOfAnyArticleGroup(mlfb, DatabaseMappings.CommunicationArticleGroups) ||
                !DatabaseMappings.SignalCountProperties.Any(propertyName => ServiceWrapper.HasProperty(mlfb, propertyName)))
            {
                return false;
            }

            return scopeOption.ValueIsEqualTo(Constants.TableNames.FailsafeModulesTable) == mlfbIsFailsafe;
        }

        private IEnumerable<string> GetAvailableMlfbs(IGraph model, UserSelectionConfiguratorListElement moduleRow, string deviceType)
        {
            var moduleTypeOption = StructureHelper.GetModuleTypeOption(model, moduleRow);
            IEnumerable<string> moduleTypeArticleGroups;
            if (null == deviceType || !moduleTypeOption.HasValue ||
                !DatabaseMappings.ModuleTypeToArticleGroups.TryGetValue(moduleTypeOption.Value, out moduleTypeArticleGroups))
            {
                return ConstantLists.Empty;
            }

            var allowedArticleGroups = GetAllowedArticleGroups(moduleTypeOption.Value).ToList();
            var forbiddenArticleGroups = GetForbiddenArticleGroups(moduleTypeOption.Value).ToList();
            var mlfbs = moduleTypeArticleGroups
                .SelectMany(articleGroup => ServiceWrapper.GetArticleGroupMembers(deviceType, articleGroup))
                .Distinct()
                .Where(mlfb => !allowedArticleGroups.Any() || ServiceWrapper.IsMemberOfAnyArticleGroup(mlfb, allowedArticleGroups))
                .Where(mlfb => !ServiceWrapper.IsMemberOfAnyArticleGroup(mlfb, forbiddenArticleGroups));

            return FilterMlfbs(model, moduleRow, mlfbs).ToList();
        }

        /// <summary>
        /// A changed system or failsafe choice or a changed module list of this action updates all
        /// rows; a changed scope or module type only its own row.
        /// </summary>
        private IEnumerable<UserSelectionConfiguratorListElement> GetModuleRowsToUpdate(IGraph model, IList<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var allModuleRows = GetAllModuleRows(model).ToList();
            var updateAllRows = changedOptions.Any(option => option.Name == SystemOptionName || option.Name == StructureNames.System.Failsafe) ||
                                changedOptions.OfType<UserSelectionConfiguratorList>().Any(list => !IgnoreModuleList(model, list));
            if (updateAllRows)
            {
                return allModuleRows;
            }

            var changedRows = changedOptions
                .Where(option => option.Name == StructureNames.ModuleRow.ModuleScope || option.Name == StructureNames.ModuleRow.ModuleType)
                .Select(option => StructureHelper.GetModuleRowFromChild(model, option));
            return allModuleRows.Intersect(changedRows).ToList();
        }
    }
}
