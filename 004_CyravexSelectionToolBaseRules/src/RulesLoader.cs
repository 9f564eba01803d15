/*
 * Registers the selection tool's business rules with an IRulesEngine. Each private getter is a
 * lazy iterator that creates one new instance of each rule for a device type, network type or
 * general stage. Load pairs each list with a predicate over the element the group is meant for and
 * passes both to AddRulesAndGroup. That method materializes the list once, adds each rule to the
 * engine one by one, and then adds one RulesGroup holding the same instances and the predicate,
 * named after the first rule's normalized namespace. Load keeps no state of its own, and the
 * general final list reads IEditionsService through the service locator while Load runs.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.SelectionTool.Base.Rules
{
    /// <summary>
    /// Has only static members: two public namespace constants and the public Load entry point.
    /// Every rule list and predicate helper is private, so callers can register rules only by
    /// calling Load, which registers all of them in one pass.
    /// </summary>
    public class RulesLoader
    {
        /// <summary>
        /// Spells the namespace in which all eight rules yielded by GetInitialGeneralRules are
        /// declared. The group Load builds for those rules takes its name from the first rule's
        /// runtime namespace after RuleHelper.NormalizeRuleNamespace, not from this string, so the
        /// two must be kept in step by hand if the rules move.
        /// </summary>
        public const string InitialGeneralRulesNamespace = "Cyravex.SelectionTool.Business.Rules.GeneralInitial";
        /// <summary>
        /// Spells the namespace in which every rule yielded by GetFinalGeneralRules is declared,
        /// including the rule added only when an edition is enabled. As with the initial constant,
        /// the group name itself is derived from the first rule's type, not read from this value.
        /// </summary>
        public const string FinalGeneralRulesNamespace = "Cyravex.SelectionTool.Business.Rules.GeneralFinal";

        #region class methods

        /// <summary>
        /// Typed entry point used by every registration in Load. It wraps a Func over the element
        /// type T in NormalizedFunc&lt;T&gt;, so that one non-generic overload can store predicates
        /// over object, Device, Network, Identifiable and ITransmissionMedium, the five element
        /// types Load uses. T cannot be inferred from an untyped lambda such as o =&gt; true, which
        /// is why each call in Load names T explicitly.
        /// </summary>
        private static void AddRulesAndGroup<T>(IRulesEngine rulesEngine, Func<T, bool> idPredicate, IEnumerable<IRule> rules)
        {
            //NormalizedFunc and func are not the same types and we pass an anonymous method as a paramater (it can not be resolved as Func or Action)
            //we need also to specify the type T in NormalizedFunc<T> because it can be a func or an action
            NormalizedFunc<T> normalizedFunc = new NormalizedFunc<T>(idPredicate);
            // The wrapper is accepted where NormalizedFunc is expected. From here on, list
            // handling and group creation no longer depend on T.
            AddRulesAndGroup(rulesEngine, normalizedFunc, rules);
        }

        /// <summary>
        /// Does the actual registration for one list. It adds each rule to the engine in order and
        /// then adds one RulesGroup that carries the predicate and the same rule objects. The
        /// predicate is only stored in the group and is never evaluated here, so a predicate that
        /// would throw for some element does not fail at registration time.
        /// </summary>
        private static void AddRulesAndGroup(IRulesEngine rulesEngine, NormalizedFunc idPredicate, IEnumerable<IRule> rules)
        {
            // Materializes the sequence once. The getters are iterators in which every step runs
            // new, so enumerating the sequence a second time would build a second set of objects.
            // Without this list, the rules added to the engine and the rules stored in the group
            // would be different instances. A null rules argument throws here from ToList, before
            // the engine is touched.
            List<IRule> rulesList = rules.ToList();

            // Each rule reaches the engine in the order the getter yields it, and before the group
            // exists. The group added below therefore refers only to rules the engine has already
            // received.
            foreach (IRule rule in rulesList)
                rulesEngine.AddRule(rule);

            // Default name for an empty list. With no rule to inspect, the group is still created,
            // with an empty name and no rules. No getter in this class yields an empty sequence:
            // the shortest lists hold one rule, and the general final list always yields at least
            // twenty-nine.
            string ns = string.Empty;
            // Only the first rule decides the group name. GetType returns the runtime class, so
            // its namespace is the one in the yield line, not that of IRule. In GetEt200SRules the
            // first rule is in ET200S.Auto, so the later entry from Et200S.Auto does not affect
            // the name. In GetFinalGeneralRules the first rule changes with the edition check, but
            // both candidates sit in GeneralFinal, so the name is the same either way.
            IRule oneRule = rulesList.FirstOrDefault();
            if (oneRule != null)
                ns = RuleHelper.NormalizeRuleNamespace(oneRule.GetType().Namespace);

            // The group receives the predicate wrapper and the same list whose rules were just
            // added, so rule registration and group registration share instances.
            RulesGroup rulesGroup = new RulesGroup(ns, idPredicate, rulesList);
            // The group is added last, after all of its member rules are already in the engine.
            rulesEngine.AddGroup(rulesGroup);
        }

        /// <summary>
        /// Five rules from the Networks.AsInterface namespaces, three of them under Auto. Load
        /// pairs them with Network elements whose NetworkType is exactly "AsInterface". The
        /// device-side list tied to the same string is GetAsInterfaceRules; it stays a separate
        /// group because it tests Device.DeviceTypeId instead. No rule is constructed until
        /// AddRulesAndGroup calls ToList.
        /// </summary>
        private static IEnumerable<IRule> GetAsInterfaceNetworkRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto.DefaultAddressAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto.DefaultRunningModeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.MoreThanOneMasterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.DuplicateAddressRule();
        }

        /// <summary>
        /// Five device rules from the AsInterface namespaces: four under AsInterface.Auto, with
        /// NoArticleRule last. Load selects them for devices whose DeviceTypeId is "AsInterface".
        /// The group name comes from the AsInterface.Auto namespace of the first entry after
        /// normalization.
        /// </summary>
        private static IEnumerable<IRule> GetAsInterfaceRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterface.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterface.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterface.Auto.SetNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterface.Auto.PlugArticleInRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterface.NoArticleRule();
        }

        /// <summary>
        /// Three rules, all under ApplicationSoftwareMigration.Auto, for devices whose DeviceTypeId
        /// is "ApplicationSoftwareMigration". This list and GetMigrationConsultingSupportRules
        /// yield classes with the same short names in the same order, but from separate namespaces.
        /// They are therefore distinct types and form separate groups with separate names.
        /// </summary>
        private static IEnumerable<IRule> GetApplicationSoftwareMigrationRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto.CreateArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto.SetConfigurationIncompleteAutoRule();
        }

        /// <summary>
        /// Three rules that parallel the migration list above but come from
        /// MigrationConsultingSupport.Auto. They are registered only for the exact DeviceTypeId
        /// "MigrationConsultingSupport".
        /// </summary>
        private static IEnumerable<IRule> GetMigrationConsultingSupportRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto.CreateArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto.SetConfigurationIncompleteAutoRule();
        }

        /// <summary>
        /// Two rules, AllAutoRulesCompletedRule under Auto and then NoArticleRule, for DeviceTypeId
        /// "AsInterfaceAccessories". This NoArticleRule is a different class from the one in
        /// GetAsInterfaceRules because its namespace differs.
        /// </summary>
        private static IEnumerable<IRule> GetAsInterfaceAccessoriesRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterfaceAccessories.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.AsInterfaceAccessories.NoArticleRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "CompactRtu". Here CreateArticleAutoRule is yielded before
        /// AllAutoRulesCompletedRule, the reverse of the order in GetEt200Im174 and
        /// GetRs485IsCoupler. Both rules sit in CompactRtu.Auto, so the order leaves the group name
        /// unchanged and only affects the order in which the engine receives them.
        /// </summary>
        private static IEnumerable<IRule> GetCompactRtuRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.CompactRtu.Auto.CreateArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.CompactRtu.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Five rules for DeviceTypeId "SentronPac": four under SentronPac.Auto, with
        /// AllAutoRulesCompletedRule as the fourth, followed by CommunicationModuleRule. The group
        /// name comes from the namespace of NotExistsRackAutoRule, the first entry.
        /// </summary>
        private static IEnumerable<IRule> GetSentronPacRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.SentronPac.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SentronPac.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SentronPac.Auto.SetSlotsToModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SentronPac.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SentronPac.CommunicationModuleRule();
        }

        /// <summary>
        /// Two rules from CompactSwitchModule.Auto for DeviceTypeId "CompactSwitchModule". Classes
        /// named CreateDc24VoltNetworkInterfaceAutoRule are yielded from many namespaces in this
        /// class. Each one is its own type, and this instance belongs only to this group.
        /// </summary>
        private static IEnumerable<IRule> GetCompactSwitchModuleRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.CompactSwitchModule.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.CompactSwitchModule.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ConnectionBox.Auto for DeviceTypeId "ConnectionBox", yielded in the same
        /// order as the compact switch module list.
        /// </summary>
        private static IEnumerable<IRule> GetConnectionBoxRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ConnectionBox.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ConnectionBox.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Three rules, none under an Auto namespace, for DeviceTypeId "Contactor". The group name
        /// therefore comes from the Contactor namespace of MaxOpenersExceededRule after
        /// normalization.
        /// </summary>
        private static IEnumerable<IRule> GetContactorRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Contactor.MaxOpenersExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Contactor.MaxAccessoryPolesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Contactor.AsymmetricConfigurationRule();
        }

        /// <summary>
        /// A single rule, registered for any device whose DeviceTypeId appears in
        /// DeviceTypes.Sirius.All. The resulting group holds just this one instance.
        /// </summary>
        private static IEnumerable<IRule> GetSiriusRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Sirius.DeviceNotConfiguredRule();
        }

        /// <summary>
        /// Seven rules from Dc24Volt.Auto. Load pairs them with IsDc24VoltDeviceOrNetwork over
        /// Identifiable, so this group's predicate accepts every Device and also networks whose
        /// NetworkType is "Dc24Volt". That is wider than the per-type device lists, which each
        /// accept one id or one id list.
        /// </summary>
        private static IEnumerable<IRule> GetDc24VoltDeviceAndNetworkRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.SetDefaultValuesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.CalculateDc24VoltErrorStatusAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.ChangeRedundancyModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.UpdatePsPropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto.SetMandatoryInfeedAutoRule();
        }

        /// <summary>
        /// Five rules for device types listed in DeviceTypes.DriveTechnology.All: two under
        /// DriveTechnology.Auto, then three from DriveTechnology itself. The group name follows
        /// AllAutoRulesCompletedRule, the first entry.
        /// </summary>
        private static IEnumerable<IRule> GetDriveTechnologyRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.DriveTechnology.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.DriveTechnology.Auto.SetOrderPropertyByDeviceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.DriveTechnology.DeviceConfiguredCorrectlyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.DriveTechnology.SizerDeviceNameChangeNotAllowedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.DriveTechnology.SizerCompletedRule();
        }
       
        /// <summary>
        /// Nineteen rules for DeviceTypeId "ET200_AL": ten under ET200Al.Auto, then nine from
        /// ET200Al. To add a rule, add one yield line. Its position decides where it falls both in
        /// the engine registration order and in the group's list.
        /// </summary>
        private static IEnumerable<IRule> GetEt200AlRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.ConnectInterfaceModuleWithIoModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.ConnectSecondRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.RemoveInterfaceConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.RenameSlotsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.SlotDistanceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.DisableRackOrderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.AdressSpaceSumExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.FirstModuleNotConnectedToImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.MaxOneInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200Al.UnpluggedModulesInDeviceRule();
        }

        /// <summary>
        /// Eight rules for DeviceTypeId "ET200_ECOPN": four under ET200_ECOPN.Auto, followed by
        /// four from ET200_ECOPN.
        /// </summary>
        private static IEnumerable<IRule> GetEt200EcoPnRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.OnlyOneRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.NoArticleRule();
        }

        /// <summary>
        /// Seven rules for DeviceTypeId "ET200_ECO": five under ET200_ECO.Auto and two more. The
        /// test in Load is exact string equality, so "ET200_ECOPN" devices do not also receive this
        /// list; they get GetEt200EcoPnRules instead.
        /// </summary>
        private static IEnumerable<IRule> GetEt200EcoRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto.DisableRackOrderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ECO.UnpluggedModulesInDeviceRule();
        }

        /// <summary>
        /// Thirty-two rules for DeviceTypeId "ET200_ISP": eleven under ET200_ISP.Auto, then
        /// twenty-one from ET200_ISP. SetSimaticSiplusCatalogRule is among the Auto entries even
        /// though its name lacks the AutoRule suffix. The first entry, AdaptDoRelayModuleAutoRule,
        /// supplies the group name.
        /// </summary>
        private static IEnumerable<IRule> GetEt200ISpRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.AdaptDoRelayModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.AdaptTerminalModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.RedundantInterfaceModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.RedundantPowerSupplyModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.AdaptPowerSupplyCurrentAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.DifferentAddressRedundantImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoElectronicModulePluggedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoRs485CouplerRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoPowerSupplyPluggedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.MaxModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.LoadCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.MoreThanOneHousingSelected();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoModuleOnLastTerminalmoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.PowerSupplyVerticalWrongTempRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.DoRelayWrongTerminalmoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.TerminalDifferentTechnologiesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.DeviceWiderThanHousingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.WatchdogForDigitalOutputRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.HousingNotHorizontalRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.WidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_ISP.NoRedundantPowerSupplyRule();
        }

        /// <summary>
        /// Two rules from Et200_Im174.Auto, registered for DeviceTypeId "Im174". The getter name
        /// and the type string differ, so search for the string when tracing which devices receive
        /// this list.
        /// </summary>
        private static IEnumerable<IRule> GetEt200Im174()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Et200_Im174.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200_Im174.Auto.CreateArticleAutoRule();
        }

        /// <summary>
        /// Two rules from Rs485isCoupler.Auto for DeviceTypeId "Rs485isCoupler". The comparison in
        /// Load is case-sensitive, so the exact casing of that id decides whether a device gets
        /// these rules.
        /// </summary>
        private static IEnumerable<IRule> GetRs485IsCoupler()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Rs485isCoupler.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Rs485isCoupler.Auto.CreateArticleAutoRule();
        }

        /// <summary>
        /// Forty-eight rules for DeviceTypeId "ET200_M": fourteen under Et200M.Auto, then, after
        /// the blank line, thirty-four from Et200M. The blank line only separates the two blocks
        /// visually and has no effect on enumeration.
        /// </summary>
        private static IEnumerable<IRule> GetEt200MRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.UserPluggedActiveBusModuleOnSecondSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.ActiveBackplaneBusModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.AutoActiveBusModuleOnSecondSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.FrontConnectorCountChangeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.CableCellForDi326ExAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.RedundantPowerSupplyModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.RedundantInterfaceModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.SeparatorModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Auto.SetSimaticSiplusCatalogRule();

            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.WrongInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.WrongRedundantInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ActiveBackplaneBusAccessoriesPluggedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ActiveBackplaneBusNotWith160mmRackTypeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.TwoBusModulesInActiveBackplaneBusSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.NoGapInActiveBackplaneBusRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.Cp340WithRedundantInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.DeviceWidthFitsFor19InchCabinetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.AsiSlavesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ExZoneNoExInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.FailsafeLevelNotSetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.FrontConnectorDifferentTechRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.MaxModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.MaxOneInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.MaxOneSeparatorModulePerRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ModuleNotForStandardInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ModuleOnWrongBusmoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.NotFailsafeRightOfFailsafeModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ModuleNotWithS71500FControllerCompatibleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ModuleNotWithS712001500ControllerCompatibleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.PowerSupplyNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.WidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.SiwarexWithS1200Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.ExZoneInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200M.AutoActiveBackplaneBusForExModuleRule();
        }

        /// <summary>
        /// Thirty-six rules for DeviceTypeId "ET200_MP": eleven under Et200Mp.Auto and twenty-five
        /// from Et200Mp. The group name comes from the Et200Mp.Auto namespace of
        /// AllAutoRulesCompletedRule.
        /// </summary>
        private static IEnumerable<IRule> GetEt200MpRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.Is32ModulesAllowedAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.ChangeSlotCountByImAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.RenameSlotsByImAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.ChangeSlotZeroVisibilityAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto.AddPlugForDirectConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.DeviceWidthFitsFor19InchCabinetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.ElectronicModuleNoFrontConnectRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.FailsafeDeviceWithBasicImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.LoadPowerExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.MaxModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.MaxOneInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.MaxThreePowerSupplyModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.ModuleNotForBasicImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.NoIntegrationForSelectEngineeringSystemRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.NoPowerSupplyOnSlot0Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.OnlyOnePowerSegmentRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.PowerSupplyNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.NoPowerModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.PayLoadLengthRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.DeratingAnalogInputChannelRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Mp.VerticalInstallationMaxTemperatureRule();
        }

        /// <summary>
        /// Fifty-two rules for DeviceTypeId "ET200_PRO": ten under Et200Pro.Auto, led by
        /// AdaptFailsafeTypeAutoRule, then forty-two from Et200Pro. ET200_PRO devices are also
        /// accepted by the motion predicate in Load, so they receive GetMotionRules in a separate
        /// group as well.
        /// </summary>
        private static IEnumerable<IRule> GetEt200ProRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.AdaptFailsafeTypeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.AddBackplaneBusForMotorstarterkAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.ImWithCpuChSlotNamesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.MustChangedRackLengthAndHeightAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.AddPlugForDirectConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto.DisableSizerCpuSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Modules400VNeedsPlugRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.PowerModuleElectronicAfterImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.TwoPowerModuleElectronicNextRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.RsmAfterAsmRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.LastModuleFswitchRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.LastModuleSafetyRepairSwitchRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.LastModuleInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.LastModulePowerModuleElectronicRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Cpv14NoAccessoriesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Cpv10NoAccessoriesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.NoSlrOrFSwitchLeftFromAsmRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.FswitchFrsmNotInSameGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.Max3AsmAfterFrsmRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.ProfisafeWrongInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxBackplaneBusWidthExceedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxL1CurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxL2CurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxLengthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxLength1mRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxModuleFrequencyExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxModuleElectronicExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MaxModuleMotorstarterExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.ModuleNotFittingForEthernetIpRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.MoreThanOneFswitchPerGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.FirstModule400LoadgroupNoInfeedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.ModulesNoFrailBetweenFswitchRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.NoFrsmOrFswitchLeftFromFfuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.FrequencyConRightFromDisconModRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.ElectronicMsRightFromFsSlRsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.FrequencyConverterBridgedDicsonRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.RackHeightExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.SizerCpuNotChangeableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200Pro.LoadGroupCurrent400VExceededRule();
        }

        /// <summary>
        /// Eighty-five rules for DeviceTypeId "ET200_S": seventeen under Auto, then sixty-eight
        /// from ET200S. One Auto entry, ImWithCpuChangeSlotNamesAutoRule, comes from Et200S.Auto
        /// while the rest use ET200S. C# namespaces are case-sensitive, so these are two
        /// namespaces. The group name still comes from ET200S.Auto, through the first entry.
        /// </summary>
        private static IEnumerable<IRule> GetEt200SRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.AddPenBlockAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.AddPowerBusJumperToSpacerModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.BrakeControlNewSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.ChangeSlotCountByImAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.DeleteNamelessSlotsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.DistanceModuleNewSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.DpMasterInterfaceNewSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.FkitStandardMotorStarterSolutionLocalLoadGroupAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Et200S.Auto.ImWithCpuChangeSlotNamesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.FindLoadGroupsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.MaxSumCurrentAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AdditionalTerminalAlreadyExistsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AdditionalTerminalEndsOnWrongTeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AdditionalTerminalHasNoEndRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AddressSpaceSiModuleToBigRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.AvailableForIm1513PNHighSpeedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConfigurationControlDevicePropertyNotSetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConfigurationControlMoreThanOnePowermoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConfigurationControlNotOnPowermoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConfigurationControlWrongInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConfigurationControlWrongPowermoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConnectionModuleNotAssignedToSolutionLocalLoadGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ConnectionModulesNextToEachOtherRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ContactMultiplierNoPowermoduleFailsafeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.DeviceWidthFitsFor19InchCabinetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.DirectStarterNoDistanceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.DpMasterMultiRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.DpMasterWithoutImCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ElectronicmoduleFdoInSil3LoadGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ElectronicmoduleWrongPowermodulRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ExZoneNoExModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.FailsafeLevelOnlySil2Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.FailsafeModuleAfterPmeFRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.FailsafeElectronicmoduleNoFailsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ForeignProductPluggedInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.LoadGroupCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.LoadGroup400VCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MaxDeviceWidthForImExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MaxDeviceWidthVerticalMotorstarRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MaxModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MaxOneInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ModuleNotFittingForDeviceNetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ModuleNotFittingForEthernetIpRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ModuleNotFittingForExZoneRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.ModuleNotFittingForPmeFRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MoreThanOneBrakeControlPerMotorstarterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MoreThanOneDistanceModulePerMotorstarterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MoreThanOnePowermodulePmdF3InSolutionLocalLoadgroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MotorstarterSameInfeedWrongHeightRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.MotorstarterWrongPowermoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.NoModulesAfterInterfacemoduleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleIsLastModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleF3NotNextToF1F2F4Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleFdrivesStandardModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleMotorstarterFailsafeModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleNotProfisafeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleRoNotWithProfinetIntRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermodulesSideBySideRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.PowermoduleTensionNotForModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.SoftstarterInSolutionLocalLoadgroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.SolutionLocalLoadgroupNotClosedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.StandardInterfacemoduleDevicePrRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TerminalDifferentTechnologiesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TerminalmoduleFirstNoInfeedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TerminalmoduleFirstPmdF1F2NotPfRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TerminalmoduleMissingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.TerminalmoduleToHighForAdditionRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.WidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.SiwarexWithS71500Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200S.SiplusRicWithCpuAndMemoryCardSelectedRule();
        }


        /// <summary>
        /// Eighty-six rules for DeviceTypeId "ET200_SP", the longest list in this class: nineteen
        /// under ET200_SP.Auto and sixty-seven from ET200_SP. ET200_SP devices also match the
        /// motion predicate in Load, so they carry that group too.
        /// </summary>
        private static IEnumerable<IRule> GetEt200SpRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.ChangeSlotCountAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.ColorCodeLabelAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.NotExistsEt200AlRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.DisableRackOrderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.RestructureBaseUnitsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.SlotDistanceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.FindLoadGroupsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.ReferenceLabelAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.TerminalElementAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.AddPlugForDirectConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.RenameSlotByEt200AlAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.ImWithCpuChangeSlotNamesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto.DisableSizerCpuSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AiHartModuleAfterCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AsInterfaceModuleWrongBuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.BaSendModuleNotForOpenControllerRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AsiSlavesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.BaSendModuleOnlyNextImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ClockSynchronousOnlyImRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ConfigurationControlBaseUnitInfeedMissingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ColorCodeLabelForModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DefaultSumCurrentNotChangedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DeratingAnalogOutput4ChannelRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AsiFcmWithoutAsiMasterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DeratingAnalogOutput2ChannelRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DpMasterMultiRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DpMasterOnSlot2Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.DpMasterWithoutImCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ElectronicModuleWithoutBaseUnitRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.EmptyBaseUnitBeforeMotorstarterLoadGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AiEnergyMeter400VacStNotCompatibleWithEnergySuiteRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeDeviceWithControllerOrFailsafeCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeLevelOnlySil2Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeFrqConstraintsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeMotorstarterBaseUnitRecommendationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeMotorstarterFailsafePowerModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeMotorstarterWithCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FirstBaseUnitMitEinspeisungRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FirstModule500VLoadgroupNoInfeedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.HighSpeedImMaxDeviceWidthRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.HighSpeedImMaxAddressSpacePerModulehRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.LoadGroupCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.LoadGroup500VCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MaxOneBaSendRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MaxModuleCountRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MaxOneInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MaxLength1mRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ModuleNotFittingForPmeFRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeMotorstarterMax10SiriusRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MotorstarterNeedsFanRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MotorstarterShipBuildingInstallationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.MotorstarterVerticalInstallationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeMotorstarterMax20ForFailsafePowerModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoIntegrationForSelectEngineeringSystemRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoAddressSpaceReservedForStatusRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoAlModulesInSpRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.NoSpModulesInAlRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.OneBaseUnitPerModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.StandardAndFailsafeModuleMixedInPmLoadGroupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.AiEnergyAfterInterfaceModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.PayLoadLengthRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.Et200SpAddressSpaceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.EnergyMeterAdressSpaceChangedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.CpSupportedCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.CpMaximumCountRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.CpSlotPositionRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.CpMaxLenghtRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.SizerCpuNotChangeableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.CpuNotSizerBasisCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.SiplusRicWithCpuAndMemoryCardSelectedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.ShowBusCycleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SP.RtdTcModulThermocoupleRule();
        }

        /// <summary>
        /// Five rules for DeviceTypeId "SIPLUS_HCS3200": four under ET200_SIPLUS_HCS3200.Auto,
        /// starting with SetDevicePropertiesAutoRule, and then UnpluggedModulesInDeviceRule. All
        /// the Auto entries share one namespace, so their order does not change the group name.
        /// </summary>
        private static IEnumerable<IRule> GetEt200_Siplus_Hcs3200()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.UnpluggedModulesInDeviceRule();
        }

        /// <summary>
        /// Twenty rules for DeviceTypeId "SIPLUS_HCS4200": nine under ET200_SIPLUS_HCS4200.Auto,
        /// then eleven from ET200_SIPLUS_HCS4200. The first entry, SetDevicePropertiesAutoRule,
        /// decides the group name.
        /// </summary>
        private static IEnumerable<IRule> GetEt200_Siplus_Hcs4200()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.RemoveCommunicationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.CimWithCommunicationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.RemoveSingleCommunicationModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto.SetSlotToCimAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.PowerOutputModuleWithoutInterfaceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.PowerOutputModuleNotForPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.FanModuleForPowerOutputModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.FanModuleFor2NdRackPowerOutputModuleWarningRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.FanModuleCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.OneCimModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.RacksCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.WrongRackForCimRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.MaxPowerCapacityExceededRule();
        }

        /// <summary>
        /// Twelve rules for DeviceTypeId "SIPLUS_HCS4300": seven under Auto and five more. Several
        /// class names repeat those in the HCS4200 list, but they come from the HCS4300 namespaces
        /// and are separate types.
        /// </summary>
        private static IEnumerable<IRule> GetEt200_Siplus_Hcs4300()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.SetSlotToCimAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.RemoveCommunicationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto.CimWithCommunicationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.PowerOutputModuleWithoutInterfaceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.ExpansionModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.ExpansionModuleNeededRule();
        }

        /// <summary>
        /// Two rules from ET200_Y_Link.Auto for DeviceTypeId "Y_LINK", with
        /// AllAutoRulesCompletedRule first.
        /// </summary>
        private static IEnumerable<IRule> GetEt200_Y_Link()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_Y_Link.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ET200_Y_Link.Auto.CreateArticleAutoRule();
        }

        /// <summary>
        /// Seven rules for networks whose NetworkType is exactly "Ethernet": three under
        /// Networks.Ethernet.Auto, then four. Ethernet networks are also accepted by
        /// IsProfinetDeviceOrNetwork, so they belong to the IoController group too.
        /// </summary>
        private static IEnumerable<IRule> GetEthernetRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.Auto.DefaultSubnetMaskAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.Auto.DefaultAddressAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.DeviceTwiceInNetworkRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.DuplicateAddressRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.InvalidAddressRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Ethernet.MaxIoDeviceCountExceededRule();
        }

        /// <summary>
        /// Builds the general final list. Twenty-nine rules are always yielded, and
        /// HiddenArticleAndDeviceTypeRule is yielded first when the edition check passes, for
        /// thirty in total. Because this is an iterator, the check runs when Load enumerates the
        /// sequence with ToList, not when the method is called.
        /// </summary>
        private static IEnumerable<IRule> GetFinalGeneralRules()
        {
            // Resolved through the service locator each time the sequence is enumerated.
            // ServiceLocator.Current must be able to supply an IEditionsService at the moment Load
            // builds this list. A later change to IsSomeEditionEnable does not add the rule to, or
            // remove it from, the list already handed to the engine.
            if (ServiceLocator.Current.GetInstance<IEditionsService>().IsSomeEditionEnable)
                yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.HiddenArticleAndDeviceTypeRule();

            // From here every rule is yielded unconditionally, so the list is never empty and its
            // group name always comes from the GeneralFinal namespace.
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.NonPersistentArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteRedundantNetworksAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteSizerDeviceProjectAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.PlacementAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ResetDeviceLocationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.SetBasisConfigurationOptionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.OrderQuantityRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteContextlessOrderDeltasAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteEmptyArticleContainersAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteOrphanedIoLinkDevicesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.RemoveEmptyIoLinkNetworkAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteUnconnectedNetworksAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.OrderWinCcRuntimeAsIpcPackageAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.FieldPgStep7ConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.SoftwareConnectionsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.NetworkPlacementAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.SizerProjectNotExtendibleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ConfigurationOptionsReferToTheWholeSetupRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ModuleNotAssignedToAnyConfigurationOptionRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ArticlePhaseOutRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.SizerConnectionNotRemovableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ProfinetEthernetNetworkMixedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.DeleteOrphanedIoLinkConnectionAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.SizerDevicesOnlyInSizerProjectRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.IdentReadersWithoutTransponderRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.IdentReadersWithoutCommunicationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ReaderToCommunicationModuleExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.MaxIoLinkReaderV1X1Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralFinal.ArticlesMovedByRepairerRule();
        }

        /// <summary>
        /// Four rules for device types in DeviceTypes.IdentificationSystems.All: three under
        /// IdentificationSystems.Auto, then NoArticleRule.
        /// </summary>
        private static IEnumerable<IRule> GetIdentRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto.SetNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto.ChangeIoLinkDeviceNameAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IdentificationSystems.NoArticleRule();
        }

        /// <summary>
        /// Seven rules for device types returned by DeviceTypes.IndustrialCommunication.GetAll(),
        /// except "IWLAN": four under Auto, then three. RemoveDummyModuleRule sits in the Auto
        /// namespace even though its name lacks the AutoRule suffix.
        /// </summary>
        private static IEnumerable<IRule> GetIndustrialCommunicationRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto.DefinedNetworkComponentsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto.RemoveDummyModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.DeviceNotConfiguredRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.AsiSlavesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.NoSoftwareAccessoryRule();
        }

        /// <summary>
        /// Three rules for device types in DeviceTypes.ConditionMonitoringSystems.All: two under
        /// Auto, followed by MaxTwoVibMuxModuleProBasicUnitRule.
        /// </summary>
        private static IEnumerable<IRule> GetConditionMonitoringSystemsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems.MaxTwoVibMuxModuleProBasicUnitRule();
        }

        /// <summary>
        /// Twenty-two rules for device types in DeviceTypes.IndustrialControls.All: four under
        /// IndustrialControls.Auto, then eighteen. Eight of the eighteen are separate Derating
        /// classes, each yielded once in the order shown.
        /// </summary>
        private static IEnumerable<IRule> GetIndustrialControlsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto.DisableRackOrderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto.RemoveCablesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.YCableMismatchInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.ProfisafeInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.FailsafeModuleCountRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.ModuleMultiplicityCheckErrorRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.NoInitializationModuleWithoutMeasuringRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.NoDmLeftFromFailsafeDmRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.NoModbusRtuWithFailsafeDmRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.NoBaseModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX4StrictRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX5StrictRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX1InfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX2InfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX3InfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX4InfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.DeratingX5InfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IndustrialControls.SiriusActConfiguredCorrectlyRule();
        }

        /// <summary>
        /// Eight rules from the GeneralInitial namespace, registered first by Load against a
        /// predicate that accepts any object. Four of them end in AutoRule and four do not. All
        /// eight share one namespace, so reordering them would not change the group name.
        /// </summary>
        private static IEnumerable<IRule> GetInitialGeneralRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.CreateDeviceGraphRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.ArticleInWrongDeviceTypeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.CreateDefaultConfigurationOptionsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.ConfigurationControlAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.CheckPortNameRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.ComboPortRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.UpdateIdentUserSelectionsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.GeneralInitial.CreateNetworkForCableAutoRule();
        }

        /// <summary>
        /// Five rules from Networks.IoController: two under Auto, then three. Load pairs them with
        /// IsProfinetDeviceOrNetwork over Identifiable, so the predicate admits every Device as
        /// well as Profinet and Ethernet networks.
        /// </summary>
        private static IEnumerable<IRule> GetIoControllerRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.IoController.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.IoController.Auto.CheckIoControllerAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.IoController.OtherDeviceCanBeIoControllerRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.IoController.OtherDeviceCanBeMasterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.IoController.IoControllerNotFailsafeRule();
        }

        /// <summary>
        /// Twenty-one rules for device types in DeviceTypes.Ipc.GetAll(): five under Ipc.Auto and
        /// sixteen from Ipc. All ten class names in GetComfortPanelProRules also appear here, but
        /// these come from the Ipc namespaces and are different types.
        /// </summary>
        private static IEnumerable<IRule> GetIpcRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.Auto.ArticleMlfbChangedAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.Auto.SetRackInfosAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.Auto.SetOrderPropertyAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.Auto.RfidReaderSelectedAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.IpcHasAlreadySoftwareControllerRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.ExtensionUnitsCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.ColorSelectableInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.TwoEmergencyStopSwitchProExtensionUnitRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.IpcNotConfiguredRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.InvalidMlfbRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.SoftwarePackagesSelectedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.MaxControlsCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.PreassembledConfigurationNotDeliveredRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.ModulesInConnectedSlotsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.ControlElementsNotForIpcConfigurationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.IpcNeedControlElementsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.ControlElementsOnRfidSlotsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.RfidReaderInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.RfidReaderSlotsAlreadyTakenRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Ipc.RfidReaderOnlyOneInExtensionRackSelectedRule();
        }

        /// <summary>
        /// Registers every rule list with rulesEngine in a fixed order: the general initial group,
        /// the general final group, then device, network and element groups. Each call finishes
        /// adding its rules and its group before the next call starts. Load does not check whether
        /// it has already run, and every call creates new rule instances. One element can satisfy
        /// several predicates: a Device with DeviceTypeId "S7_1500" matches the S7_1500,
        /// engineering software, motion, IoController and Dc24Volt groups.
        /// </summary>
        public static void Load(IRulesEngine rulesEngine)
        {
            // Creating the iterator runs none of its body. The rules are constructed on the next
            // line, when ToList enumerates it.
            IEnumerable<IRule> initialGeneralRules = GetInitialGeneralRules();
            // Materialized here once. AddRulesAndGroup copies it into a second list with ToList,
            // but both lists hold the same eight instances.
            List<IRule> generalInitialRulesList = initialGeneralRules.ToList();
            // The explicit object type argument is needed because an untyped lambda gives T
            // nothing to infer from. The predicate o => true makes the group apply to any element,
            // including a null one.
            AddRulesAndGroup<object>(rulesEngine, o => true, generalInitialRulesList);

            // As above, nothing runs yet. The edition check inside GetFinalGeneralRules is
            // deferred until the list is built on the next line.
            IEnumerable<IRule> finalGeneralRules = GetFinalGeneralRules();
            // Enumerating here runs the IEditionsService lookup, so the hidden article rule is
            // either in this list or not for the rest of the engine's life.
            List<IRule> generalFinalRulesList = finalGeneralRules.ToList();
            // Same match-everything predicate as the initial group. The two groups differ only in
            // their rules and in registration order, and this one is registered second.
            AddRulesAndGroup<object>(rulesEngine, o => true, generalFinalRulesList);

            // Group for controller and IO system device types. On every evaluation the predicate
            // builds the LINQ union of the two id lists, which drops duplicates, and tests the
            // device's id for membership. An id found in either list matches.
            AddRulesAndGroup<Device>(
                rulesEngine,
                d => DeviceTypes.Controller.All.Union(DeviceTypes.IoSystems.All).Contains(d.DeviceTypeId),
                GetSiplusRules());

            // Exact, case-sensitive string equality: "S7_300" matches, but "s7_300" or "S7_300 "
            // does not. A null DeviceTypeId fails the test without throwing.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_300", GetS7300Rules());
            // Same pattern for "S7_400". Each id test in this run selects one list, and a device
            // receives every group whose predicate accepts it.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_400", GetS7400Rules());
            // S7_1500 devices match this group and also, further down, the engineering software
            // and motion groups.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1500", GetS71500Rules());
            // Only the exact id "S7_1200" matches. The starter kit id two lines below is a
            // different string and is not caught here.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1200", GetS71200Rules());
            // Starter kit ids are distinct strings, so "S7_1500_StarterKits" does not match the
            // plain "S7_1500" test above. The test is equality, not a prefix match.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1500_StarterKits", GetS71500StarterKitsRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1200_StarterKits", GetS71200StarterKitsRules());
            // The software controller id gets its own list here, and it also gets the rule
            // registered on the next call, whose predicate accepts the same id.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1500_Software_Controller", GetS71500SoftwareContoller());
            // Accepts the software controller id or any id in DeviceTypes.Ipc.GetAll(). An IPC
            // device therefore belongs both to this group and to the IPC group registered later.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "S7_1500_Software_Controller" || 
            DeviceTypes.Ipc.GetAll().Contains(d.DeviceTypeId), GetSoftwareControllerIpcRules());
            // A new three-element array is built on every evaluation and searched with LINQ
            // Contains. "S7_1500" devices match here in addition to their own group.
            AddRulesAndGroup<Device>(rulesEngine, d => new[] { "S7_1500", "STEP7V13", "STEP7V14" }.Contains(d.DeviceTypeId), GetS71500EngineeringSoftwareRules());
            // Only the exact id "SimaticNetSoftware" matches this group.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "SimaticNetSoftware", GetSimaticNetSoftware());
            // The ET200 family follows, one exact id per group. The getter names do not always
            // match the id spelling, so search for the string when tracing a device type.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_AL", GetEt200AlRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_ECO", GetEt200EcoRules());
            // "ET200_ECOPN" is tested separately from "ET200_ECO" above. Because the test is
            // equality, neither id picks up the other's list.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_ECOPN", GetEt200EcoPnRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_ISP", GetEt200ISpRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_M", GetEt200MRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_MP", GetEt200MpRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_PRO", GetEt200ProRules());
            // "ET200_SP" devices get this list and later the motion list. "ET200_S" on the next
            // line is a different string, so the two groups do not overlap.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_SP", GetEt200SpRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ET200_S", GetEt200SRules());
            // The three SIPLUS ids map to getters named with an Et200 prefix. Only the quoted
            // string decides membership.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "SIPLUS_HCS3200", GetEt200_Siplus_Hcs3200());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "SIPLUS_HCS4200", GetEt200_Siplus_Hcs4200());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "SIPLUS_HCS4300", GetEt200_Siplus_Hcs4300());
            // "Y_LINK" is matched in upper case, while the getter name uses mixed case.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "Y_LINK", GetEt200_Y_Link());
            // The id "Im174" selects the rules yielded by GetEt200Im174.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "Im174", GetEt200Im174());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "Rs485isCoupler", GetRs485IsCoupler());
            // "LOGO8" and "LOGO" are separate exact matches. A LOGO8 device does not receive
            // GetLogoRules, and a LOGO device does not receive the LOGO8 list.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "LOGO8", GetLogo8Rules());
            // The LOGO8 starter kit id is a distinct string and gets only its own two rules.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "LOGO8_StarterKits", GetLogo8StarterKitsRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "LOGO", GetLogoRules());
            // Any with == tests whether some entry equals the id, the same result Contains gives
            // on strings. GetAll() is called again each time the predicate runs.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.Ipc.GetAll().Any(ipc => ipc == d.DeviceTypeId), GetIpcRules());
            // Excludes "IWLAN" inside the Any. For a device with id "IWLAN", every entry either
            // differs from the id or is "IWLAN" itself and fails the ic != "IWLAN" test, so the
            // predicate is false. IWLAN devices get their own group further down instead.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.IndustrialCommunication.GetAll().Any(ic => ic != "IWLAN" && ic == d.DeviceTypeId), GetIndustrialCommunicationRules());
            // The Scalance ids follow, each an exact match that selects one list. Distinct strings
            // such as "ScalanceX000" and "ScalanceXB000" never share a group.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceX000", GetScalanceX000Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXB000", GetScalanceXb000Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceX100", GetScalanceX100Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXC100", GetScalanceXc100Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceX200", GetScalanceX200Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXC200", GetScalanceXc200Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXF200", GetScalanceXf200Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXP200", GetScalanceXp200Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXB200", GetScalanceXb200Rules());
            // "ScalanceX500" is registered before "ScalanceX300". Registration order follows these
            // lines, not numeric order.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceX500", GetScalanceX500Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceX300", GetScalanceX300Rules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXR300", GetScalanceXr300Rules());
            // "ScalanceXM400" selects the thirteen-rule list, the longest of the Scalance lists.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXM400", GetScalanceXm400Rules());
            // The ids ending in WG are separate strings from "ScalanceXR300" and "ScalanceX100",
            // so those devices get only their own lists.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXR100WG", GetScalanceXr100WgRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ScalanceXR300WG", GetScalanceXr300WgRules());
            // Only the exact id "NetworkSecurity" matches.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "NetworkSecurity", GetNetworkSecurityRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "OpticalLinkModules", GetOpticalLinkModulesRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "NetworkTransitions", GetNetworkTransitionsRules());
            // "IoLink" devices get the twelve-rule IoLink list.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "IoLink", GetIoLinkRules());
            // Two ids share the IWLAN group. The single rule is added once, and the group's
            // predicate accepts either string.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "IWLAN" || d.DeviceTypeId == "IwlanSystemConfigurator", GetIwlanRules());
            // "AsInterface" here tests a device's DeviceTypeId. The same string is later tested
            // against a Network's NetworkType for a different group.
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "AsInterface", GetAsInterfaceRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "AsInterfaceAccessories", GetAsInterfaceAccessoriesRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "ApplicationSoftwareMigration", GetApplicationSoftwareMigrationRules());
            AddRulesAndGroup<Device>(rulesEngine, d => d.DeviceTypeId == "MigrationConsultingSupport", GetMigrationConsultingSupportRules());
            // Any device whose id appears in DeviceTypes.Software.GetAll() gets the software list.
            // The list is fetched again on each evaluation.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.Software.GetAll().Any(sw => sw == d.DeviceTypeId), GetSoftware());
            // Network groups begin here. The predicates read NetworkType, and the exact strings
            // "AsInterface", "Profibus" and "Ethernet" each select one list.
            AddRulesAndGroup<Network>(rulesEngine, n => n.NetworkType == "AsInterface", GetAsInterfaceNetworkRules());
            // Profibus networks do not satisfy IsProfinetDeviceOrNetwork, so they get only this
            // network group.
            AddRulesAndGroup<Network>(rulesEngine, n => n.NetworkType == "Profibus", GetProfibusRules());
            // Ethernet networks get this group and, through the next predicate, the IoController
            // group as well.
            AddRulesAndGroup<Network>(rulesEngine, n => n.NetworkType == "Ethernet", GetEthernetRules());
            // A method group stands in for the lambda and converts to Func<Identifiable, bool>. It
            // accepts every Device and also Profinet or Ethernet networks.
            AddRulesAndGroup<Identifiable>(rulesEngine, IsProfinetDeviceOrNetwork, GetIoControllerRules());
            // Typed over ITransmissionMedium. The is test is false for null and for any medium
            // that is not a WirelessLan.
            AddRulesAndGroup<ITransmissionMedium>(rulesEngine, o => o is WirelessLan, GetWirelessLanRules());

            // Power supply device types come from DeviceTypes.PowerSupplies.GetAll(), fetched
            // again on each evaluation.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.PowerSupplies.GetAll().Any(ps => ps == d.DeviceTypeId), GetPowerSuppliesRules());
            // IsDc24VoltDeviceOrNetwork accepts every Device, so each device of any type gets the
            // Dc24Volt group, as do networks of type "Dc24Volt".
            AddRulesAndGroup<Identifiable>(rulesEngine, IsDc24VoltDeviceOrNetwork, GetDc24VoltDeviceAndNetworkRules());
            // The constant is written on the left, but string == is symmetric, so the result is
            // the same as in the lines above.
            AddRulesAndGroup<Device>(rulesEngine, d => "CompactRtu" == d.DeviceTypeId, GetCompactRtuRules());
            AddRulesAndGroup<Device>(rulesEngine, d => "CompactSwitchModule" == d.DeviceTypeId, GetCompactSwitchModuleRules());
            // Three device-type lists read through an All property follow, each tested with Any
            // over exact string equality.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.DriveTechnology.All.Any(dt => dt == d.DeviceTypeId), GetDriveTechnologyRules());
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.IndustrialControls.All.Any(dt => dt == d.DeviceTypeId), GetIndustrialControlsRules());
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.ConditionMonitoringSystems.All.Any(dt => dt == d.DeviceTypeId), GetConditionMonitoringSystemsRules());
            // "IWLAN_DistanceCalculator" is a separate exact id, so it is not covered by the IWLAN
            // group registered earlier.
            AddRulesAndGroup<Device>(rulesEngine, d => "IWLAN_DistanceCalculator" == d.DeviceTypeId, GetWlanDistanceCalculatorRules());
            AddRulesAndGroup<Device>(rulesEngine, d => "SentronPac" == d.DeviceTypeId, GetSentronPacRules());
            // "MobilePanel" and "MobilePanel2nd" are distinct ids, each selecting its own list.
            AddRulesAndGroup<Device>(rulesEngine, d => "MobilePanel" == d.DeviceTypeId, GetMobilePanelRules());
            AddRulesAndGroup<Device>(rulesEngine, d => "ComfortPanel_StarterKits" == d.DeviceTypeId, GetComfortPanelStarterKitsRules());
            // "ComfortPanelPro" gets the ComfortPanelPro list. Its rules are separate types from
            // the Ipc rules that have the same short names.
            AddRulesAndGroup<Device>(rulesEngine, d => "ComfortPanelPro" == d.DeviceTypeId, GetComfortPanelProRules());
            AddRulesAndGroup<Device>(rulesEngine, d => "MobilePanel2nd" == d.DeviceTypeId, GetMobilePanel2NdRules());
            // Only the exact id "ConnectionBox" matches.
            AddRulesAndGroup<Device>(rulesEngine, d => "ConnectionBox" == d.DeviceTypeId, GetConnectionBoxRules());
            // Motion group shared by three device types. S7_1500, ET200_SP and ET200_PRO devices
            // each also keep their own type group, so this group is registered in addition to, not
            // instead of, those.
            AddRulesAndGroup<Device>(rulesEngine, d => "S7_1500" == d.DeviceTypeId || "ET200_SP" == d.DeviceTypeId || "ET200_PRO" == d.DeviceTypeId, GetMotionRules());
            // Identification system ids are tested with Contains on
            // DeviceTypes.IdentificationSystems.All.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.IdentificationSystems.All.Contains(d.DeviceTypeId), GetIdentRules());
            // Devices whose id is exactly "UnknownDeviceType" get the single rule from the
            // UnknownDeviceType namespace.
            AddRulesAndGroup<Device>(rulesEngine, d => "UnknownDeviceType" == d.DeviceTypeId, GetUnknownDeviceTypeRules());
            // The id "OtherDevice" is singular, while the rule namespace is OtherDevices.
            AddRulesAndGroup<Device>(rulesEngine, d => "OtherDevice" == d.DeviceTypeId, GetOtherDeviceTypeRules());
            // "SitopPsu8600" devices get the twelve-rule SitopPsu8600 list.
            AddRulesAndGroup<Device>(rulesEngine, d => "SitopPsu8600" == d.DeviceTypeId, GetSitopPsu8600Rules());
            
            // "Contactor" is tested as an exact id before the Sirius list check that follows.
            AddRulesAndGroup<Device>(rulesEngine, d => "Contactor" == d.DeviceTypeId, GetContactorRules());
            // The last registration. Sirius ids are tested with Contains on
            // DeviceTypes.Sirius.All.
            AddRulesAndGroup<Device>(rulesEngine, d => DeviceTypes.Sirius.All.Contains(d.DeviceTypeId), GetSiriusRules());

        }

        /// <summary>
        /// Twenty rules for DeviceTypeId "LOGO8": six under S7_LOGO8.Auto, then fourteen from
        /// S7_LOGO8. Nineteen of these twenty class names also occur in GetLogoRules, but the
        /// namespaces differ, so the two lists never share a type.
        /// </summary>
        private static IEnumerable<IRule> GetLogo8Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.Handle24VFunctionModuleOn230VCpuAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.CmrModuleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.NoModulesAfterCommModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxOneLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.NoLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.NoSiplusModulesAvailableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxOneGapRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxAnalogInputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxAnalogOutputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxDigitalInputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxDigitalOutputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.No230VModuleWith24VLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxTwoDigitalModulesWith230RCRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8.MaxAnalogModulesWith1224Rule();
        }

        /// <summary>
        /// Twenty-three rules for DeviceTypeId "LOGO": six under S7_LOGO.Auto and seventeen from
        /// S7_LOGO. Four class names have no counterpart in the LOGO8 list: MaxOneAsiModuleRule,
        /// MaxOneKnxModuleRule, NoMixingLogoOldAndLogo8Rule and CsmModuleOnlyWithEthernetLogoRule.
        /// </summary>
        private static IEnumerable<IRule> GetLogoRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.Handle24VFunctionModuleOn230VCpuAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.NoModulesAfterCommModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxOneLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.NoLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxOneGapRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxOneAsiModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxOneKnxModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.CmrModuleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxAnalogInputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxAnalogOutputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxDigitalInputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxDigitalOutputCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.No230VModuleWith24VLogicModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxTwoDigitalModulesWith230RCRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.MaxAnalogModulesWith1224Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.NoMixingLogoOldAndLogo8Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO.CsmModuleOnlyWithEthernetLogoRule();
        }

        /// <summary>
        /// Two rules from OpticalLinkModules.Auto for DeviceTypeId "OpticalLinkModules", with
        /// CreateDc24VoltNetworkInterfaceAutoRule yielded first.
        /// </summary>
        private static IEnumerable<IRule> GetOpticalLinkModulesRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.OpticalLinkModules.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.OpticalLinkModules.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Four rules for DeviceTypeId "MobilePanel2nd": two under MobilePanel2nd.Auto, then two
        /// from MobilePanel2nd.
        /// </summary>
        private static IEnumerable<IRule> GetMobilePanel2NdRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.Auto.SetUserSelectionsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.NoConnectionBoxRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.NoConnectionCableRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "MobilePanel", neither under an Auto namespace. They are
        /// separate from the MobilePanel2nd rules despite a shared class name.
        /// </summary>
        private static IEnumerable<IRule> GetMobilePanelRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel.NoConnectionBoxRule();
            yield return new Cyravex.SelectionTool.Business.Rules.MobilePanel.ScalanceAccessPointRequiredRule();
        }

        /// <summary>
        /// Five rules shared by S7_1500, ET200_SP and ET200_PRO devices: one under Motion.Auto,
        /// yielded first, then four from Motion.
        /// </summary>
        private static IEnumerable<IRule> GetMotionRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Motion.Auto.AutoCompleteCamNumbersDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Motion.CpuDisabledViaMotionPropertiesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Motion.ArticleDisabledViaMotionPropertiesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Motion.CpuNotDisabledByOverloadWarningRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Motion.CpuMaxMotionUsageExceededRule();
        }

        /// <summary>
        /// Five rules, all under NetworkSecurity.Auto, for DeviceTypeId "NetworkSecurity".
        /// AllAutoRulesCompletedRule is the last entry here.
        /// </summary>
        private static IEnumerable<IRule> GetNetworkSecurityRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto.SetSlotsToModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Three rules, all under NetworkTransitions.Auto, for DeviceTypeId "NetworkTransitions".
        /// AdjustPnPnCouplerNetworkInterfaces sits in the Auto namespace although its name lacks
        /// the AutoRule suffix.
        /// </summary>
        private static IEnumerable<IRule> GetNetworkTransitionsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto.AdjustPnPnCouplerNetworkInterfaces();
            yield return new Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from OtherDevices.Auto, selected for the exact id "OtherDevice".
        /// </summary>
        private static IEnumerable<IRule> GetOtherDeviceTypeRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.OtherDevices.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.OtherDevices.Auto.RemoveDummyOtherDeviceArticleFromOrderListAutoRule();
        }

        /// <summary>
        /// Five rules for device types in DeviceTypes.PowerSupplies.GetAll(): four under
        /// PowerSupplies.Auto, then SelectivityModulesNotReasonableRule.
        /// </summary>
        private static IEnumerable<IRule> GetPowerSuppliesRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto.ConnectPowerSupplyWithNetworkAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto.RemovePowerSupplyFromOrderListAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.PowerSupplies.SelectivityModulesNotReasonableRule();
        }

        /// <summary>
        /// Eleven rules for networks whose NetworkType is "Profibus": three under
        /// Networks.Profibus.Auto, then eight.
        /// </summary>
        private static IEnumerable<IRule> GetProfibusRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto.DefaultRunningModeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto.DefaultAddressAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.DeviceTwiceInNetworkRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.DuplicateAddressRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.InvalidAddressRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.MasterNotFailsafeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.DpMasterNotFailsafeRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.MaxSlaveCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.MoreThanOneMasterRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Networks.Profibus.NoMasterRule();
        }

        /// <summary>
        /// Twenty-seven rules for DeviceTypeId "S7_1200": eight under S7_1200.Auto and nineteen
        /// from S7_1200.
        /// </summary>
        private static IEnumerable<IRule> GetS71200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.ChangeSlotCountByCpuAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Auto.SetSignalBoardSlotToCpuAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.Cpu1212WrongSlotsSignalmodulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.AsiWithoutDataDecouplingModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.ExtensionCableCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.ExtensionModuleExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.DistinctExtensionModuleCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.AsiSlavesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.ForeignProductPluggedInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.MoreThanOneCpuSelectedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.MoreThanOneDataDecouplingModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.NoCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.PowerSupplyNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.RackHasGapRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.SignalboardCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.FailsafeDeviceNoFailsafeCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200.StandardDeviceWithFailsafeModuleRule();
        }

        /// <summary>
        /// Twelve rules for DeviceTypeId "SitopPsu8600": five under SitopPsu8600.Auto, then seven.
        /// </summary>
        private static IEnumerable<IRule> GetSitopPsu8600Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto.WrongRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto.SetMainArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.TooManyBufferModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.TooManyExtensionModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.NotExistsMainModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.OnlyMainModuleInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.NominalCurrentInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SitopPsu8600.RackWidthExceededRule();
        }

        /// <summary>
        /// Forty-one rules for DeviceTypeId "S7_1500": ten under S71500.Auto, then thirty-one from
        /// S71500. The namespace is spelled S71500 while the device id is "S7_1500", so search for
        /// both when tracing these rules.
        /// </summary>
        private static IEnumerable<IRule> GetS71500Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.SetMandatoryInfeedAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.DisableSizerCpuSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.Auto.ResetCamDiscNumberAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.DeviceWidthFitsFor19InchCabinetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.ElectronicModuleNoFrontConnectRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.FailsafeDeviceNoFailsafeCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PrecedingSlotFromRadiatorCpuNotPluggableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.LoadPowerExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.MaxModulesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.MaxThreePowerSupplyModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.MotionFeaturesOnlyForTCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.NoCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.MoreThanOneCpuSelectedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PowerSupplyNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PowerSupplyAtSlot2Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PowerModulePluggedInRackInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PowerModuleNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.HighTemperatureNoDisplayRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.MaxCommunicationProcessorCountRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.NoPowerModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.OdkSoftwareNeedOdkCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PayLoadLengthRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.DeratingAnalogInputChannelRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.UseExternalPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.VerticalInstallationMaxTemperatureRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.SizerCpuNotChangeableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.PowerSupplyNotAllowedForSelectedSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.NoPsWithHeatsinkRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500.SiplusRicWithCpuAndMemoryCardSelectedRule();
        }

        /// <summary>
        /// Four rules for DeviceTypeId "S7_1500_Software_Controller": three under
        /// S71500_Software_Controller.Auto, then IpcNotSetRule.
        /// </summary>
        private static IEnumerable<IRule> GetS71500SoftwareContoller()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto.SetUserSelectionsAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto.CreateArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.IpcNotSetRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "S7_1500_StarterKits": AllAutoRulesCompletedRule under Auto,
        /// then ProductAvailabilityInfoRule.
        /// </summary>
        private static IEnumerable<IRule> GetS71500StarterKitsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_StarterKits.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S71500_StarterKits.ProductAvailabilityInfoRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "S7_1200_StarterKits", with the same pair of short names as
        /// the S7_1500 starter kits list but from S7_1200_StarterKits namespaces.
        /// </summary>
        private static IEnumerable<IRule> GetS71200StarterKitsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200_StarterKits.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_1200_StarterKits.ProductAvailabilityInfoRule();
        }

        /// <summary>
        /// One rule from ConnectionRules.SoftwareControllerIpcRules, for the software controller id
        /// and every IPC id.
        /// </summary>
        private static IEnumerable<IRule> GetSoftwareControllerIpcRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ConnectionRules.SoftwareControllerIpcRules.InvalidIpcMlfbForSoftwareControllerRule();
        }

        /// <summary>
        /// One rule from ConnectionRules, for "S7_1500", "STEP7V13" and "STEP7V14". The group name
        /// comes from the ConnectionRules namespace.
        /// </summary>
        private static IEnumerable<IRule> GetS71500EngineeringSoftwareRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ConnectionRules.EngineeringSoftwareRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "LOGO8_StarterKits", following the same two-rule pattern as
        /// the other starter kit lists.
        /// </summary>
        private static IEnumerable<IRule> GetLogo8StarterKitsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8_StarterKits.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_LOGO8_StarterKits.ProductAvailabilityInfoRule();
        }

        /// <summary>
        /// Two rules for DeviceTypeId "ComfortPanel_StarterKits", again an
        /// AllAutoRulesCompletedRule followed by ProductAvailabilityInfoRule.
        /// </summary>
        private static IEnumerable<IRule> GetComfortPanelStarterKitsRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanel_StarterKits.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanel_StarterKits.ProductAvailabilityInfoRule();
        }

        /// <summary>
        /// Ten rules for DeviceTypeId "ComfortPanelPro", three of them under Auto.
        /// RfidReaderSelectedAutoRule is yielded after ModulesInConnectedSlotsRule, so the Auto
        /// entries are not contiguous. The engine receives them in exactly this order.
        /// </summary>
        private static IEnumerable<IRule> GetComfortPanelProRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto.SetRackInfosAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.ModulesInConnectedSlotsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto.RfidReaderSelectedAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.ExtensionUnitsCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.ColorSelectableInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.TwoEmergencyStopSwitchProExtensionUnitRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.RfidReaderInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.RfidReaderSlotsAlreadyTakenRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.RfidReaderOnlyOneInExtensionRackSelectedRule();
        }

        /// <summary>
        /// Two rules from SimaticNetSoftware.Auto for DeviceTypeId "SimaticNetSoftware".
        /// </summary>
        private static IEnumerable<IRule> GetSimaticNetSoftware()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.SimaticNetSoftware.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.SimaticNetSoftware.Auto.SetUserSelectionsAutoRule();
        }

        /// <summary>
        /// Forty-four rules for DeviceTypeId "S7_300": eleven under S7_300.Auto, led by
        /// AdaptFailsafeTypeAutoRule, then thirty-three from S7_300.
        /// </summary>
        private static IEnumerable<IRule> GetS7300Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.AdaptFailsafeTypeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.FrontConnectorCountChangeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.Im365SecondSlotAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.MustChangedRackLengthAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.SeparatorModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.CpuNotForMoreRacksRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Im361WithoutIm360Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Im365AndIm360Or361TogetherRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MoreThanFourCp3425Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MoreThanThreeIm361Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.NoCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.InvalidTimModuleCombinationRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.NoMemoryCardForCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.RackHasNoActivationModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.FailsafeLevelNotSetRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.AsiSlavesExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.FailsafeModulesNoFailsafeDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.FrontConnectorDifferentTechRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Im361NoConnectionCableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Im365WithPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.Im365WrongRackCountRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MaxOneSeparatorModulePerRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MaxRackCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.WidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MaxOneCentralRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.NoCentralRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.KbusModuleInExtensionRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.RackWidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.LoadCurrentExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.ExZoneInfoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.MixedStandardAndFailsafeModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_300.SiplusRicWithCpuAndMemoryCardSelectedRule();
        }

        /// <summary>
        /// Fifty-seven rules for DeviceTypeId "S7_400": ten under S7_400.Auto and forty-seven from
        /// S7_400.
        /// </summary>
        private static IEnumerable<IRule> GetS7400Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.CleanSlotVisibilityAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.MoveAllRightModulesAfter2SlotModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.FrontConnectorCountChangeAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.HighCpus2SynchModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.SetSlotsForModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Auto.SetSimaticSiplusCatalogRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AdressSpaceInputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AdressSpaceOutputExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AddressSpaceMultiCpuInputWarnRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AddressSpaceMultiCpuInputErrorRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AddressSpaceMultiCpuOutputErrorRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.AddressSpaceMultiCpuOutputWarnRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.FrontConnectorDifferentTechRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighCpusNotInSameSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighCpusNotWithSameMlfbRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighMaxOneCpuPerRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighMoreThanTwoCentralRacksRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighNotTwoCentralRacksRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighNotTwoCpusRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.HighNotTwoPowerSuppliesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Im4610WithoutIm4600Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Im4611WithoutIm4601Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.Im4613WithoutIm4603Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MaxModuleCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.KbusModuleInExtensionRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MaxModuleCountMultiCpuErrorRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MaxModuleCountMultiCpuWarnRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MaxOneCentralRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MaxRackCountExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.ModuleNotEnoughSlotsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanEightIm4610PerIm4600Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanEightIm4613PerIm4603Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanFourCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanSixIm4600Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanSixIm4603Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanTwoIm4601Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.MoreThanTwoIm4611PerIm4601Rule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.NoCentralRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.NoCpuRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.NoPowerSupplyInCentralRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.NoRackRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.PowerSupplyNotEnoughRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.RackHasNoActivationModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.RackWithIm4610NoPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.RackWithIm4611HasPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.RackWithIm4613NoPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.RedundantPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.WidthExceededRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.TemperatureModuleNotFittingRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.ExpansionModuleAfterApplicationModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.S7_400.SiplusRicWithCpuAndMemoryCardSelectedRule();
        }

        /// <summary>
        /// Seven rules for DeviceTypeId "ScalanceX300": five under ScalanceX300.Auto, then two.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceX300Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto.SetSlotsToModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX300.ModuleInWrongSlotRule();
        }

        /// <summary>
        /// Nine rules for DeviceTypeId "ScalanceX500": five under ScalanceX500.Auto, then four.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceX500Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto.SetSlotsToModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.MaxThreePoEModuleRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX500.ReachedMaxPowerSupplyRule();
        }

        /// <summary>
        /// Thirteen rules for DeviceTypeId "ScalanceXM400": six under ScalanceXM400.Auto, then
        /// seven. Unlike the X300, X500 and XR300 lists, its Auto block has no
        /// SetSlotsToModulesAutoRule.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXm400Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.FunctionExtenderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.PowerSupplyExtenderAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.ReachedMaxPortExtenderRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.ReachedMaxPowerSupplyRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.Max24PortsSupportedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.TooManyLhModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXM400.PortExtenderNeedsPowerSupplyRule();
        }

        /// <summary>
        /// Eight rules for DeviceTypeId "ScalanceXR300": five under ScalanceXR300.Auto, then three.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXr300Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto.SetSlotsToModulesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.UnpluggedModulesInDeviceRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300.ReachedMaxPowerSupplyRule();
        }

        /// <summary>
        /// Four rules, all under ScalanceXR300WG.Auto, for DeviceTypeId "ScalanceXR300WG".
        /// AllAutoRulesCompletedRule comes first here.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXr300WgRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
        }

        /// <summary>
        /// Two rules from ScalanceX000.Auto for DeviceTypeId "ScalanceX000".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceX000Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX000.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX000.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXB000.Auto for DeviceTypeId "ScalanceXB000".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXb000Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXB000.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXB000.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceX100.Auto for DeviceTypeId "ScalanceX100".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceX100Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX100.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX100.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXR100WG.Auto for DeviceTypeId "ScalanceXR100WG".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXr100WgRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR100WG.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXR100WG.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXC100.Auto for DeviceTypeId "ScalanceXC100".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXc100Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXC100.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXC100.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceX200.Auto for DeviceTypeId "ScalanceX200".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceX200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX200.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceX200.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Three rules from ScalanceXC200.Auto for DeviceTypeId "ScalanceXC200".
        /// SetRackInfoAutoRule sits between the two entries the other two-rule Scalance lists
        /// share.
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXc200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto.SetRackInfoAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXF200.Auto for DeviceTypeId "ScalanceXF200".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXf200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXF200.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXF200.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXP200.Auto for DeviceTypeId "ScalanceXP200".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXp200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXP200.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXP200.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from ScalanceXB200.Auto for DeviceTypeId "ScalanceXB200".
        /// </summary>
        private static IEnumerable<IRule> GetScalanceXb200Rules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXB200.Auto.CreateDc24VoltNetworkInterfaceAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.ScalanceXB200.Auto.AllAutoRulesCompletedRule();
        }

        /// <summary>
        /// Two rules from the Siplus namespace, registered for any id in the union of the
        /// controller and IO system type lists.
        /// </summary>
        private static IEnumerable<IRule> GetSiplusRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Siplus.ArticleHasSiplusConditionsRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Siplus.ArticleHasLowerStartupTemperatureRule();
        }

        /// <summary>
        /// Five rules for device types in DeviceTypes.Software.GetAll(): three under Software.Auto,
        /// then two.
        /// </summary>
        private static IEnumerable<IRule> GetSoftware()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Software.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Software.Auto.CreateArticleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Software.Auto.SetConfigurationIncompleteAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Software.ConfigurationIncompleteRule();
            yield return new Cyravex.SelectionTool.Business.Rules.Software.NoArticleRule();
        }

        /// <summary>
        /// One rule, for devices whose id is exactly "UnknownDeviceType".
        /// </summary>
        private static IEnumerable<IRule> GetUnknownDeviceTypeRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.UnknownDeviceType.UnknownDeviceTypeRule();
        }

        /// <summary>
        /// Two rules from TransmissionMediums.WirelessLan.Auto. They are the only rules registered
        /// against ITransmissionMedium and apply only to WirelessLan instances.
        /// </summary>
        private static IEnumerable<IRule> GetWirelessLanRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.TransmissionMediums.WirelessLan.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.TransmissionMediums.WirelessLan.Auto.AddPhysicalConnectionAutoRule();
        }

        /// <summary>
        /// Three rules for DeviceTypeId "IWLAN_DistanceCalculator": two under
        /// WlanDistanceCalculator.Auto, then DeviceStatusRule.
        /// </summary>
        private static IEnumerable<IRule> GetWlanDistanceCalculatorRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator.Auto.RemoveOldWlanDistanceCalculationAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator.DeviceStatusRule();
        }

        /// <summary>
        /// Predicate for the Dc24Volt group. It is true for any Device, whatever its type id, and
        /// for a Network whose NetworkType is exactly "Dc24Volt". A null element fails both tests
        /// and yields false.
        /// </summary>
        private static bool IsDc24VoltDeviceOrNetwork(Identifiable element)
        {
            // The Device test comes first, so a Device never reaches the network check.
            if (element is Device)
                return true;

            // The as cast gives null for any element that is neither a Device nor a Network, so
            // the next line returns false for it.
            Network network = element as Network;
            // Example: a Network of type "Ethernet" gives false here, while a Network of type
            // "Dc24Volt" gives true.
            return null != network && network.NetworkType == "Dc24Volt";
        }

        /// <summary>
        /// Predicate for the IoController group. It is true for every Device and for networks of
        /// type "Profinet" or "Ethernet". A "Profibus" or "AsInterface" network, a null element, or
        /// any other Identifiable yields false.
        /// </summary>
        private static bool IsProfinetDeviceOrNetwork(Identifiable element)
        {
            // As in the Dc24Volt helper, devices are accepted before any network type is read.
            if (element is Device)
                return true;

            Network network = element as Network;
            // The null check guards NetworkType. Either of the two exact strings is enough for the
            // predicate to be true.
            return (null != network) && (network.NetworkType == "Profinet" || network.NetworkType == "Ethernet");
        }

        /// <summary>
        /// One rule, shared by devices whose id is "IWLAN" or "IwlanSystemConfigurator".
        /// </summary>
        private static IEnumerable<IRule> GetIwlanRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.Iwlan.ConfigurationIncompleteRule();            
        }

        /// <summary>
        /// Twelve rules for DeviceTypeId "IoLink": seven under IoLink.Auto, with
        /// AllAutoRulesCompletedRule last among them, then five from IoLink. The group name comes
        /// from the namespace of SetArticlePropertiesAutoRule, the first entry.
        /// </summary>
        private static IEnumerable<IRule> GetIoLinkRules()
        {
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.SetArticlePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.SetDevicePropertiesAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.ChangeSlotCountByFirstModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.NotExistsRackAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.CreateNetworkAndConnectModuleAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.ChangeDeviceNameAutoRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.Auto.AllAutoRulesCompletedRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.ModuleInWrongSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.NoGapBetweenModulesRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.NoModuleInFirstSlotRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.AccessoriesNotAvailableRule();
            yield return new Cyravex.SelectionTool.Business.Rules.IoLink.CannotCombineWithSiriusRule();
        }
        
        #endregion
    }
}
