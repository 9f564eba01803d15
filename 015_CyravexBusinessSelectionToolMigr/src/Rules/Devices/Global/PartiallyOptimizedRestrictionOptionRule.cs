/*
 * Builds the "partially optimized" restriction options for migrations that include ET200_S
 * devices. When() collects those devices from all migration source facts and registers them as the
 * rule's result. Then() finds or creates a header group in the general group and adds a yes/no
 * question only when the ET200SP migration target is selected. The question's current value
 * decides what the group holds: true adds load-group, temperature and connection-type options, and
 * false strips them again. Each add is skipped when an option with that Id is already present, and
 * each dependent option appears only for the matching module article groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using BooleanOption = Cyravex.Business.SelectionTool.Migration.Model.BooleanOption;
using Cyravex.Collections;
using Cyravex.Rule;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global
{
    public class PartiallyOptimizedRestrictionOptionRule : BaseOptionsPhaseRule
    {
        /// <summary>
        /// Fills an analog connection-type list with two values, without and with aux, and
        /// preselects "without aux". A null list is ignored.
        /// </summary>
        private void AddAuxOptions(ValuesOption<ISelectionOption> connectionType)
        {
            if (connectionType == null)
            {
                return;
            }

            ISelectionOption auxPartiallyOptimizedWithoutAux = MigrationFactory.CreateSelectionOption(Ids.MigrationOption_PartiallyOptimized_WithoutAux, "Migration.PartiallyOptimized_WithoutAux");
            auxPartiallyOptimizedWithoutAux.IsSelected = true;
            connectionType.AddValues(auxPartiallyOptimizedWithoutAux);

            ISelectionOption auxPartiallyOptimizedAux = MigrationFactory.CreateSelectionOption(Ids.MigrationOption_PartiallyOptimized_WithAux, "Migration.PartiallyOptimized_WithAux");
            connectionType.AddValues(auxPartiallyOptimizedAux);
        }

        private void AddConnectionTypeAi(OptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (modules == null || !modules.Any())
            {
                return;
            }

            // Any is lazy, so ProductService is queried module by module only until one module
            // lists "AnalogInput" among its article group names. If none does, the list option is
            // never created.
            var allowedArticleGroups = new List<string> {"AnalogInput"};
            if (!modules.Select(module => ProductService.GetArticleGroupNames(module.Mlfb))
                .Any(moduleGroups => moduleGroups.Any(allowedArticleGroups.Contains)))
            {
                return;
            }

            SingleSelectionListOption connectionTypeAi = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi, "Migration.PartiallyOptimized_ConnectionTypeAi");
            restrictionOptions.AddIdentifiable(connectionTypeAi);

            // Analog inputs get the two aux values, while the digital lists get the three numbered
            // connection types.
            AddAuxOptions(connectionTypeAi);
        }

        private void AddConnectionTypeAo(OptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (modules == null || !modules.Any())
            {
                return;
            }

            var allowedArticleGroups = new List<string> {"AnalogOutput"};
            if (!modules.Select(module => ProductService.GetArticleGroupNames(module.Mlfb))
                .Any(moduleGroups => moduleGroups.Any(allowedArticleGroups.Contains)))
            {
                return;
            }

            SingleSelectionListOption connectionTypeAo = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo, "Migration.PartiallyOptimized_ConnectionTypeAo");
            restrictionOptions.AddIdentifiable(connectionTypeAo);

            AddAuxOptions(connectionTypeAo);
        }

        /// <summary>
        /// Works like the AI and AO variants but matches "DigitalInput" and fills the list through
        /// AddConnectionTypes.
        /// </summary>
        private void AddConnectionTypeDi(OptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (modules == null || !modules.Any())
            {
                return;
            }

            var allowedArticleGroups = new List<string> {"DigitalInput"};
            if (!modules.Select(module => ProductService.GetArticleGroupNames(module.Mlfb))
                .Any(moduleGroups => moduleGroups.Any(allowedArticleGroups.Contains)))
            {
                return;
            }

            SingleSelectionListOption connectionTypeDi = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi, "Migration.PartiallyOptimized_ConnectionTypeDi");
            restrictionOptions.AddIdentifiable(connectionTypeDi);

            AddConnectionTypes(connectionTypeDi);
        }

        private void AddConnectionTypeDo(OptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (modules == null || !modules.Any())
            {
                return;
            }

            var allowedArticleGroups = new List<string> {"DigitalOutput"};
            if (!modules.Select(module => ProductService.GetArticleGroupNames(module.Mlfb))
                .Any(moduleGroups => moduleGroups.Any(allowedArticleGroups.Contains)))
            {
                return;
            }

            SingleSelectionListOption connectionTypeDo = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo, "Migration.PartiallyOptimized_ConnectionTypeDo");
            restrictionOptions.AddIdentifiable(connectionTypeDo);

            AddConnectionTypes(connectionTypeDo);
        }

        /// <summary>
        /// Adds three connection-type values in the order 1, 2, 3 and preselects type 1. A null
        /// list is ignored.
        /// </summary>
        private void AddConnectionTypes(ValuesOption<ISelectionOption> connectionType)
        {
            if (connectionType == null)
            {
                return;
            }

            ISelectionOption connectionType1 = MigrationFactory.CreateSelectionOption(Ids.MigrationOption_PartiallyOptimized_ConnectionType1, "Migration.PartiallyOptimized_ConnectionType1");
            connectionType1.IsSelected = true;
            connectionType.AddValues(connectionType1);

            ISelectionOption connectionType2 = MigrationFactory.CreateSelectionOption(Ids.MigrationOption_PartiallyOptimized_ConnectionType2, "Migration.PartiallyOptimized_ConnectionType2");
            connectionType.AddValues(connectionType2);

            ISelectionOption connectionType3 = MigrationFactory.CreateSelectionOption(Ids.MigrationOption_PartiallyOptimized_ConnectionType3, "Migration.PartiallyOptimized_ConnectionType3");
            connectionType.AddValues(connectionType3);
        }

        /// <summary>
        /// Adds a single-selection load-group list with five values and preselects group 1.
        /// </summary>
        private void AddLoadGroupOption(HeaderOptionGroup restrictionOptions)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            SingleSelectionListOption loadGroup = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_PartiallyOptimized_LoadGroup, "Migration.PartiallyOptimized_LoadGroup");
            restrictionOptions.AddIdentifiable(loadGroup);

            for (int groupNumber = 1; groupNumber < 6; groupNumber++)
            {
                // The Id is computed rather than named. groupNumber 1 gives (Ids)13 with key
                // "...LoadGroup1", and groupNumber 5 gives (Ids)17 with key "...LoadGroup5".
                // Adding load groups therefore means keeping those enum values in sequence.
                ISelectionOption group = MigrationFactory.CreateSelectionOption((Ids) (12 + groupNumber), "Migration.PartiallyOptimized_LoadGroup" + groupNumber);
                if (groupNumber == 1)
                {
                    group.IsSelected = true;
                }

                loadGroup.AddValues(group);
            }
        }

        /// <summary>
        /// Adds the boolean question "with partially optimized", defaulting to false. It does so
        /// only if the general group's ET200S migration target choice exists and its ET200SP value
        /// is selected. If the question is already in the group it is left as it is, so the user's
        /// earlier answer survives repeated runs.
        /// </summary>
        private void AddPartiallyOptimizedQuestion(HeaderOptionGroup restrictionOptions, OptionGroup generalGroup)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (generalGroup == null)
            {
                return;
            }

            var et200S_MigrationTargetChoice = ModelQueryHelper.GetIdentifiable(generalGroup.Identifiables, Ids.ET200S_MigrationTargetChoice) as ValuesOption<ISelectionOption>;
            if (et200S_MigrationTargetChoice == null)
            {
                return;
            }

            ISelectionOption et200SP = et200S_MigrationTargetChoice.Values.FirstOrDefault(value => value.Id == Ids.ET200S_MigrationTarget_ET200SP);
            if (et200SP == null || !et200SP.IsSelected)
            {
                return;
            }

            TextIdentifiable withPartiallyOptimized = restrictionOptions.Identifiables.FirstOrDefault(item => item.Id == Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized);
            if (withPartiallyOptimized != null)
            {
                return;
            }

            BooleanOption partiallyOptimized = MigrationFactory.CreateBooleanOption(Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized, "Migration.PartiallyOptimized_WithPartiallyOptimized", false);
            restrictionOptions.AddIdentifiable(partiallyOptimized);
        }

        private void AddTemperatureSensorOption(HeaderOptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            if (restrictionOptions == null)
            {
                return;
            }

            if (modules == null || !modules.Any())
            {
                return;
            }

            // Unlike the connection-type lists, which each match one fixed group name, this option
            // matches any of the analog article groups from ArticleProperties.
            var allowedArticleGroups = ArticleProperties.Values.ArticleGroup.AnalogModules.ToList();
            if (!modules.Select(module => ProductService.GetArticleGroupNames(module.Mlfb))
                .Any(moduleGroups => moduleGroups.Any(allowedArticleGroups.Contains)))
            {
                return;
            }

            BooleanOption analogWithTemp = MigrationFactory.CreateBooleanOption(Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp, "Migration.PartiallyOptimized_AnalogWithTemp", false);
            restrictionOptions.AddIdentifiable(analogWithTemp);
        }

        /// <summary>
        /// Returns null when there are no devices or no question. It returns the group with only
        /// the question when the answer is false, and the group with all applicable dependent
        /// options when the answer is true.
        /// </summary>
        private OptionGroup CreateRestrictionOptions(OptionGroup generalGroup, IEnumerable<Device> et200SDevices)
        {
            if (et200SDevices == null || !et200SDevices.Any())
            {
                return null;
            }

            // SelectMany is deferred, so the device articles are re-read from SourceSolutionGraph
            // each time an Add method enumerates modules.
            IEnumerable<Module> modules = et200SDevices.SelectMany(device => DeviceHelper.GetArticles<Module>(SourceSolutionGraph, device, false));

            // Reusing the instance already in the general group means later changes apply to the
            // attached group directly. A newly created group is not attached here.
            var restrictionOptions = generalGroup.Identifiables.FirstOrDefault(item => item.Id == Ids.MigrationOption_PartiallyOptimized_Group) as HeaderOptionGroup;
            if (restrictionOptions == null)
            {
                restrictionOptions = MigrationFactory.CreateHeaderOptionGroup(Ids.MigrationOption_PartiallyOptimized_Group, "Migration.PartiallyOptimized");
            }

            AddPartiallyOptimizedQuestion(restrictionOptions, generalGroup);

            var withPartiallyOptimized = ModelQueryHelper.GetIdentifiable(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized) as BooleanOption;
            // Without the question, for example when ET200SP is not the selected target, the
            // dependent options are removed and null tells Then() not to attach the group.
            if (withPartiallyOptimized == null)
            {
                TryToRemoveOptions(restrictionOptions);
                return null;
            }

            // The group is still returned when the answer is false, so the question stays visible
            // while the options that depend on it are removed.
            if (!withPartiallyOptimized.Value)
            {
                TryToRemoveOptions(restrictionOptions);
                return restrictionOptions;
            }

            TryToAddOptions(restrictionOptions, modules);
            return restrictionOptions;
        }

        /// <summary>
        /// Reads the stored answer before CreateRestrictionOptions changes anything. It gives false
        /// when the group or the question is absent.
        /// </summary>
        private static bool GetPartiallyOptimizedOptionValue(OptionGroup generalGroup)
        {
            var partiallyOptimizedOptionGroup = generalGroup.Identifiables.FirstOrDefault(item => item.Id == Ids.MigrationOption_PartiallyOptimized_Group) as OptionGroup;
            if (partiallyOptimizedOptionGroup == null)
            {
                return false;
            }

            return ModelQueryHelper.GetBoolValue(partiallyOptimizedOptionGroup.Yield(), Ids.MigrationOption_PartiallyOptimized_WithPartiallyOptimized);
        }

        /// <summary>
        /// Whichever branch runs, the group ends up in the general group under its Id, added with
        /// the argument 70. Any existing entry with that Id is removed first, so there is never a
        /// duplicate.
        /// </summary>
        private void ReplacePartiallyOptimizedGroup(OptionGroup basisGroup, OptionGroup newSubGroup)
        {
            TextIdentifiable group = basisGroup.Identifiables.FirstOrDefault(item => item.Id == newSubGroup.Id);
            if (group != null)
            {
                basisGroup.RemoveIdentifiable(group);
                basisGroup.AddIdentifiable(newSubGroup, 70);
            }
            else
            {
                basisGroup.AddIdentifiable(newSubGroup, 70);
            }
        }

        public override void Then()
        {
            base.Then();

            OptionGroupsFact optionGroupsFact = FactLocator.Resolve<OptionGroupsFact>(this).FirstOrDefault();
            if (optionGroupsFact == null)
            {
                throw new MigrationException("No OptionGroupsFact");
            }

            // Takes the first device sequence among the rule's When results, which When()
            // registers.
            IEnumerable<Device> devices = GetWhenResultObjects<IEnumerable<Device>>().FirstOrDefault();
            if (devices == null || !devices.Any())
            {
                // With no devices the rule returns before inserting its passed fact.
                return;
            }

            OptionGroup generalGroup = ModelQueryHelper.GetIdentifiable(optionGroupsFact.OptionGroups, Ids.General_Group) as OptionGroup;
            if (generalGroup == null)
            {
                throw new MigrationException("No General_Group in OptionGroupsFact");
            }

            // The answer is read before the rebuild. If it was already true, the group is in the
            // general group and was changed in place, so it is not reinserted. Otherwise a
            // returned group is attached or replaced.
            bool wasPartiallyOptimizedChosen = GetPartiallyOptimizedOptionValue(generalGroup);
            OptionGroup restrictionOptions = CreateRestrictionOptions(generalGroup, devices);
            if (restrictionOptions != null && !wasPartiallyOptimizedChosen)
            {
                ReplacePartiallyOptimizedGroup(generalGroup, restrictionOptions);
            }

            FactLocator.Insert(new OptionRulePassedFact<PartiallyOptimizedRestrictionOptionRule>(), this);
        }

        /// <summary>
        /// Runs addAction only when the group holds no item with the given Id. This makes the Add
        /// methods idempotent across repeated executions of the rule.
        /// </summary>
        private void TryToAddOption(OptionGroup optionGroup, Ids migrationsId, Action addAction)
        {
            if (optionGroup == null || addAction == null)
            {
                return;
            }

            var migratedDeviceNameOption = optionGroup.Identifiables.FirstOrDefault(item => item.Id == migrationsId);
            if (migratedDeviceNameOption == null)
            {
                addAction();
            }
        }

        /// <summary>
        /// Options are attempted in this order: load group, temperature sensor, DI, DO, AI, AO.
        /// Each is added at most once and only when its own module check passes.
        /// </summary>
        private void TryToAddOptions(HeaderOptionGroup restrictionOptions, IEnumerable<Module> modules)
        {
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_LoadGroup, () => AddLoadGroupOption(restrictionOptions));
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp, () => AddTemperatureSensorOption(restrictionOptions, modules));
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi, () => AddConnectionTypeDi(restrictionOptions, modules));
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo, () => AddConnectionTypeDo(restrictionOptions, modules));
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi, () => AddConnectionTypeAi(restrictionOptions, modules));
            TryToAddOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo, () => AddConnectionTypeAo(restrictionOptions, modules));
        }

        private void TryToRemoveOption(OptionGroup optionGroup, Ids migrationsId)
        {
            if (optionGroup == null)
            {
                return;
            }

            TextIdentifiable migratedDeviceNameOption = optionGroup.Identifiables.FirstOrDefault(item => item.Id == migrationsId);
            if (migratedDeviceNameOption != null)
            {
                optionGroup.RemoveIdentifiable(migratedDeviceNameOption);
            }
        }

        /// <summary>
        /// Removes the same six dependent options that TryToAddOptions can add. The question itself
        /// stays in place.
        /// </summary>
        private void TryToRemoveOptions(OptionGroup restrictionOptions)
        {
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_LoadGroup);
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp);
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDi);
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeDo);
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAi);
            TryToRemoveOption(restrictionOptions, Ids.MigrationOption_PartiallyOptimized_ConnectionTypeAo);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            List<MigrationSourceFact> sourceFacts = FactLocator.Resolve<MigrationSourceFact>(this).ToList();
            if (!sourceFacts.Any())
            {
                return false;
            }

            // Devices from all source facts are combined and kept only when DeviceTypeId is
            // exactly "ET200_S". The query is deferred, so it is evaluated again wherever the
            // registered result is enumerated.
            IEnumerable<Device> et200SDevices = sourceFacts.SelectMany(fact => fact.Devices).Where(device => device.DeviceTypeId == "ET200_S");

            if (et200SDevices.Any())
            {
                // The devices are handed to Then() through WhenResults.
                WhenResults.Add(new RuleConstraint(et200SDevices, this));
                return true;
            }

            return false;
        }
    }
}
