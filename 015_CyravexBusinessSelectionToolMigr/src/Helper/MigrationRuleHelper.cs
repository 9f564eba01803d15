/*
 * Drives a migration RulesEngine. It chooses rule sets by device type string, adds or removes
 * them, puts the source devices and the option groups into the engine as facts, asserts phase
 * marker facts and fires the rules, then reads the migration candidates back out. The device-type
 * rule sets, the global rules and the constraint-violation rules are built new on every call by
 * iterator methods, so rules are matched by Name and not by instance. It also walks solution
 * graphs to find a shared parent Project and to split a graph into one subgraph per device.
 */
namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Migration.Facts;
    using Cyravex.Business.SelectionTool.Migration.Model;
    using Cyravex.Business.SelectionTool.Migration.Rules;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200Eco;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200S;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300;
    using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7400;
    using Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Cyravex.Collections;
    using Cyravex.Graph;
    using Cyravex.Logging;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;

    public static class MigrationRuleHelper
    {
        /// <summary>
        /// Lists exactly the type strings that GetRulesForDeviceType accepts, in the same order;
        /// any other DeviceTypeId makes that method throw.
        /// </summary>
        public static IEnumerable<string> PossibleSourceDeviceTypes
        {
            get
            {
                yield return "S7_300";
                yield return "S7_400";
                yield return "ET200_S";
                yield return "ET200_M";
                yield return "ET200_ECO";
            }
        }

        /// <summary>
        /// Adds the rules of each distinct device type of the devices, then the global rules and the
        /// rules that turn migration messages into constraint violations.
        /// </summary>
        public static void AddRulesForDevices(IEnumerable<Device> devices, RulesEngine rulesEngine)
        {
            // Distinct keeps each device type once, so five S7_300 devices add the S7_300 rules
            // only once. The sequence is lazy, so an unsupported type throws MigrationException
            // only when it is reached, and rules of types listed before it may already be in the
            // engine by then.
            devices.Select(device => device.DeviceTypeId).Distinct().SelectMany(GetRulesForDeviceType)
                .Concat(GlobalRules())
                .Concat(AddConstraintViolationRules())
                .ForEach(rulesEngine.AddRule);
        }

        /// <summary>
        /// Creates new info, error and warning rule instances on each enumeration;
        /// AddRulesForDevices appends them after the global rules.
        /// </summary>
        public static IEnumerable<IRule> AddConstraintViolationRules()
        {
            yield return new MigrationInfoToConstraintViolationsRule();
            yield return new MigrationErrorToConstraintViolationsRule();
            yield return new MigrationWarningToConstraintViolationsRule();
        }

        /// <summary>
        /// Wraps all the devices in one MigrationSourceFact and asserts it. With no devices nothing
        /// is asserted and null is returned, so callers must check the result.
        /// </summary>
        public static MigrationSourceFact AddDevicesToMigrationEngine(RulesEngine migrationEngine, IEnumerable<Device> devices)
        {
            if (null == migrationEngine)
            {
                throw new ArgumentNullException(nameof(migrationEngine));
            }

            // Uses the input as it is when it is already a list and otherwise copies it once, so
            // the sequence is not enumerated twice and the fact gets a materialized collection. A
            // null devices argument fails in ToList.
            IList<Device> list = devices as IList<Device> ?? devices.ToList();
            if (!list.Any())
            {
                return null;
            }

            MigrationSourceFact fact = new MigrationSourceFact(list);
            migrationEngine.Assert(fact);

            return fact;
        }

        private static IEnumerable<IRule> AddEt200EcoRules()
        {
            yield return new Et200EcoDeviceFeaturesCompareRule();
            yield return new Et200EcoMigrationTargetRule();
            yield return new Et200EcoCreateDeviceRule();
        }

        private static IEnumerable<IRule> AddEt200MRules()
        {
            yield return new Et200MMigrationTargetRule();
            yield return new Et200SDeviceRestrictionOptionsRule();
            yield return new Et200MCreateDeviceRule();
        }

        private static IEnumerable<IRule> AddEt200SRules()
        {
            yield return new Et200SMigrationTargetRule();
            yield return new Et200SDeviceRestrictionOptionsRule();
            yield return new Et200SCreateDeviceRule();
            yield return new PartiallyOptimizedRestrictionOptionRule();
        }

        public static IEnumerable<IRule> AddS7S300Rules()
        {
            yield return new S7300MigrationTargetRule();
            yield return new S7300DeviceRestrictionOptionsRule();
            yield return new S7300CreateDeviceRule();
        }

        public static IEnumerable<IRule> AddS7S400Rules()
        {
            yield return new S7400MigrationTargetRule();
            yield return new S7400DeviceRestrictionOptionsRule();
            yield return new S7400CreateDeviceRule();
        }

        /// <summary>
        /// Asserts a new OptionGroupsFact in which the General group is both added and selected,
        /// then retracts the OptionRulePassedFact markers that belong to global rules.
        /// </summary>
        public static OptionGroupsFact CreateOptionGroupsFact(RulesEngine migrationEngine)
        {
            if (null == migrationEngine)
            {
                throw new ArgumentNullException(nameof(migrationEngine));
            }

            var fact = new OptionGroupsFact();

            var generalGroup = MigrationFactory.CreateOptionGroup(Ids.General_Group, "Migration.GeneralGroup");
            fact.AddOptionGroup(generalGroup);
            fact.SelectOptionGroup(generalGroup);
            migrationEngine.Assert(fact);

            // This is lazy: GlobalRules() runs again, creating new rule instances, for every fact
            // tested below, and only their names are used.
            IEnumerable<string> globalRules = GlobalRules().Select(rule => rule.Name);
            // Matches facts of type OptionRulePassedFact<T> whose T, as written by Type.ToString
            // (namespace-qualified), equals the Name of a global rule. ToList copies the matches
            // first, so that retracting them does not change the Facts collection while it is
            // still being read.
            migrationEngine.Facts.Where(
                    fact1 => fact1.GetType().IsGenericType &&
                    fact1.GetType().GetGenericTypeDefinition() ==
                    typeof(OptionRulePassedFact<>) &&
                    globalRules.Any(ruleName => ruleName == fact1.GetType().GetGenericArguments().First().ToString()))
                .ToList()
                .ForEach(o => migrationEngine.Retract(o));

            return fact;
        }

        public static void DumpFactsAndGlobals(RulesEngine rulesEngine, ILogger logger, bool dumpGlobals = false)
        {
        }

        /// <summary>
        /// Asserts the phase marker facts for fireRulesType, then fires the engine once. All and
        /// AllRules act the same, and neither asserts the select-alternatives marker. A value the
        /// switch does not list asserts nothing, but the rules are still fired.
        /// </summary>
        public static void FireAllRules(RulesEngine migrationEngine, FireRulesTypes fireRulesType = FireRulesTypes.All)
        {
            if (null == migrationEngine)
            {
                throw new ArgumentNullException(nameof(migrationEngine));
            }

            switch (fireRulesType)
            {
                case FireRulesTypes.All:
                case FireRulesTypes.AllRules:
                    migrationEngine.Assert(new MigrationPhaseOptionsOnlyFact());
                    migrationEngine.Assert(new MigrationPhaseMigrateDevicesFact());
                    break;
                case FireRulesTypes.OptionsOnly:
                    migrationEngine.Assert(new MigrationPhaseOptionsOnlyFact());
                    break;
                case FireRulesTypes.MigrationAlternatives:
                    migrationEngine.Assert(new MigrationPhaseSelectAlternativesFact());
                    break;
                case FireRulesTypes.MigrateDevices:
                    migrationEngine.Assert(new MigrationPhaseMigrateDevicesFact());
                    break;
                // Every phase but the migration of the devices, which gives the result.
                case FireRulesTypes.AllRulesWithoutResult:
                    migrationEngine.Assert(new MigrationPhaseOptionsOnlyFact());
                    migrationEngine.Assert(new MigrationPhaseSelectAlternativesFact());
                    break;
            }

            migrationEngine.FireAllRules();
        }

        /// <summary>
        /// Walks up from startingPoint through the enclosing Project parents. It returns the first
        /// parent whose children, as GetChildren reports them, include every device, and returns
        /// null once there is no further parent Project. An empty devices list returns the first
        /// parent at once, because Except leaves nothing.
        /// </summary>
        public static Project GetClosestCommonParent(ISolutionGraph solutionGraph, IList<Identifiable> devices, Identifiable startingPoint)
        {
            Project parent = solutionGraph.GetParent<Project>(startingPoint);
            if (null == parent)
            {
                return null;
            }

            if (
                !devices
                    .Except(solutionGraph.GetChildren<Identifiable>(parent))
                    .Any())
            {
                return parent;
            }

            // Example: starting at device A inside project P1, P1 is returned if its children
            // include every device; otherwise the search repeats from P1 upward.
            return GetClosestCommonParent(solutionGraph, devices, parent);
        }

        /// <summary>
        /// This is lazy: nothing runs, not even the device lookup, until the result is enumerated.
        /// Each device yields a new graph built from the edges that leave it, and a graph without
        /// any Device throws, which stops the enumeration at that device.
        /// </summary>
        public static IEnumerable<ISolutionGraph> GetDeviceGraphs(ISolutionGraph solutionGraph)
        {
            IEnumerable<Device> devices = solutionGraph.GetIdentifiables<Device>();
            foreach (Device device in devices)
            {
                ISolutionGraph subSolutionGraph = SolutionFactory.CreateGraph();
                new GraphFactory().CreateSubGraphFromOutgoingEdges(solutionGraph, subSolutionGraph, device);

                if (!subSolutionGraph.GetIdentifiables<Device>().Any())
                {
                    throw new Exception("sub graph has no device");
                }

                yield return subSolutionGraph;
            }
        }

        public static IEnumerable<MigrationCandidate> GetMigrationCandidates(RulesEngine migrationEngine)
        {
            if (null == migrationEngine)
            {
                throw new ArgumentNullException(nameof(migrationEngine));
            }
            // Returns the candidates of the first MigratedSolutionGraphFact, or null when none is
            // asserted; the cast cannot fail because of the is test.
            return ((MigratedSolutionGraphFact) migrationEngine.Facts.FirstOrDefault(f => f is MigratedSolutionGraphFact))?.MigrationCandidates;
        }

        /// <summary>
        /// These cases must stay in step with PossibleSourceDeviceTypes. Each call returns a new
        /// lazy sequence, so enumerating it twice creates two sets of rule instances.
        /// </summary>
        public static IEnumerable<IRule> GetRulesForDeviceType(string deviceType)
        {
            switch (deviceType)
            {
                case "S7_300":
                    return AddS7S300Rules();
                case "S7_400":
                    return AddS7S400Rules();
                case "ET200_S":
                    return AddEt200SRules();
                case "ET200_M":
                    return AddEt200MRules();
                case "ET200_ECO":
                    return AddEt200EcoRules();
                default:
                    throw new MigrationException("Device type not supported " + deviceType);
            }
        }

        /// <summary>
        /// These rules are added once for any set of devices, whatever their types.
        /// CreateOptionGroupsFact compares their Names with the rule types of the pass markers.
        /// </summary>
        public static IEnumerable<IRule> GlobalRules()
        {
            yield return new MigratedDeviceNameRule();
            yield return new CpuUserAlternativeRule();
            yield return new AllDevicesMigratedRule();
            yield return new PowerSupplyInsufficientRule();
            yield return new ProfibusToProfinetImRule();
            yield return new CpuWithoutProfibusRule();
            yield return new WithoutCPURule();
            yield return new WithoutImRule();
            yield return new WidthLimitRule();
            yield return new TemperatureLimitRule();
            yield return new MigrationAlternativesOptionRule();
            yield return new ReplaceStandardWith25MmModulesRule(); 
            yield return new ReplaceTargetCpuWithUserChoiceRule();
            yield return new AllMigrationPostprocessingCompletedRule();
        }

        public static void InsertFactIntoRulesEngine(RulesEngine migrationEngine, IFact fact)
        {
            // Retracts every fact whose runtime type is exactly the new fact's type, while facts
            // of subclasses stay, then asserts the new fact. ToList lets the retraction run
            // without enumerating Facts at the same time.
            migrationEngine.Facts.Where(engineFact => engineFact.GetType() == fact.GetType()).ToList().ForEach(o => migrationEngine.Retract(o));
            migrationEngine.Assert(fact);
        }

        public static void RemoveRulesForDevices(IEnumerable<Device> devices, RulesEngine rulesEngine)
        {
            // Rules are created again only so their Names can be read. Each name removes the first
            // engine rule with that name and is skipped when there is none.
            // Et200SDeviceRestrictionOptionsRule is yielded for both ET200_M and ET200_S, so with
            // both types present its name is tried twice.
            IEnumerable<IRule> oldRules = devices.Select(id => id.DeviceTypeId).Distinct().SelectMany(GetRulesForDeviceType);

            foreach (IRule deviceTypesRule in oldRules)
            {
                IRule rule = rulesEngine.Rules.FirstOrDefault(r => r.Name == deviceTypesRule.Name);
                if (null != rule)
                {
                    rulesEngine.RemoveRule(rule);
                }
            }
        }

        public static void ResetMigrationStatusConstraintViolations(RulesEngine rulesEngine)
        {
            // Clears the violation list of every engine rule that is a
            // MigrationStatusToConstraintViolationsRule, including subclasses; the rules
            // themselves stay in the engine.
            rulesEngine.Rules.Where(rule => rule is MigrationStatusToConstraintViolationsRule).ForEach(mr => mr.ConstraintViolations.Clear());
        }
    }
}
