/*
 * Decides which accessory slots of the configuration are visible, based on the slots offered by
 * the chosen main module and on which slots already hold a module. At construction it builds, from
 * the product graph, a map from each slot type to its sub-slot names and the reverse map from
 * sub-slot to composite parent. Execute computes the allowed slot names and writes Visible on
 * every accessory slot. Between a composite and its sub-slots only one side is shown, and slots
 * listed in SlotDependencies stay hidden while the slot they depend on is offered but empty.
 * CreateArticles later orders only the slots left visible.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions
{
    internal class SetSlotVisibility : SiriusTriggeredAction
    {
        /// <summary>
        /// Keyed by every slot type name. A plain slot maps to an empty list, and a composite maps
        /// to the names of its sub-slots.
        /// </summary>
        private readonly Dictionary<string, List<string>> _compositeSlotNames;
        /// <summary>
        /// Reverse of the composite map: each sub-slot name maps to its composite parent.
        /// </summary>
        private readonly Dictionary<string, string> _parentSlots;

        public SetSlotVisibility(ProductDefinitionConfiguratorCore core) : base(core)
        {
            IEnumerable<SlotType> compositeSlotTypes = Core.Graph.GetAllSlotTypes();
            _compositeSlotNames =
                compositeSlotTypes.ToDictionary(s => s.Name,
                    s => Core.Graph.GetAllSlotTypesForCompositeSlot(s).Select(ss => ss.Name).ToList());
            _parentSlots = new Dictionary<string, string>();
            foreach (KeyValuePair<string, List<string>> compositePair in _compositeSlotNames)
            {
                foreach (string subSlot in compositePair.Value)
                {
                    // Add throws on a repeated key, so each sub-slot must belong to only one
                    // composite.
                    _parentSlots.Add(subSlot, compositePair.Key);
                }
            }
        }

        public override IEnumerable<string> Triggers { get { return EnumerableExtensions.Yield("PluggedMlfb"); } }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The allowed names are collected into a set once, so each slot is checked in constant
            // time.
            var allowedSlotNames = new HashSet<string>(GetAllowedSlotNames(model));
            foreach (UserSelectionConfiguratorComposition slot in StructureHelper.GetAccessorySlots(model))
            {
                string slotName = StructureHelper.GetSlotName(model, slot);
                // Every accessory slot is assigned, so a slot shown earlier is hidden again when
                // it is no longer allowed.
                slot.Visible = allowedSlotNames.Contains(slotName);
            }
        }

        private IEnumerable<string> GetAllowedSlotNames(IGraph model)
        {
            UserSelectionConfiguratorOptionalString mainMlfbOption = StructureHelper.GetMainModuleMlfbOption(model);
            if (!mainMlfbOption.HasValue)
            {
                yield break;
            }
            // The offered slot names are materialized because they are searched many times below.
            var slotsForMainModule = GetMainModuleSlots(model).ToList();
            List<UserSelectionConfiguratorComposition> accessorySlots = StructureHelper.GetAccessorySlots(model).ToList();
            // ToDictionary throws on repeated keys, so slot names must be unique among the
            // accessory slots.
            var hasModule = accessorySlots.ToDictionary(a => a, a => StructureHelper.HasModule(model, a));
            var slotsByName = accessorySlots.ToDictionary(a => StructureHelper.GetSlotName(model, a), a => a);
            foreach (UserSelectionConfiguratorComposition accessorySlot in accessorySlots)
            {
                string accessorySlotName = StructureHelper.GetSlotName(model, accessorySlot);
                if (slotsForMainModule.Contains(accessorySlotName))
                {
                    // An empty composite yields to its sub-slots when the main module offers any
                    // of them. For example, a composite C with sub-slots S1 and S2, where S1 is
                    // offered and C is empty: C is skipped, and S1 is handled on its own.
                    if (_compositeSlotNames[accessorySlotName].Count > 0 && !hasModule[accessorySlot])
                    {
                        if (_compositeSlotNames[accessorySlotName].Any(slotsForMainModule.Contains))
                        {
                            continue;
                        }
                    }
                    // A sub-slot is hidden while its composite parent holds a module. The parent
                    // must be among the accessory slots, or the lookup throws.
                    if (_parentSlots.ContainsKey(accessorySlotName))
                    {
                        string parentSlot = _parentSlots[accessorySlotName];
                        UserSelectionConfiguratorComposition parentSlotDefinition = slotsByName[parentSlot];
                        if (hasModule[parentSlotDefinition])
                        {
                            continue;
                        }
                    }
                    if (IsHiddenDependentSlot(accessorySlotName, hasModule, slotsByName, slotsForMainModule))
                    {
                        continue;
                    }
                    yield return accessorySlotName;
                }
            }
        }

        private bool IsHiddenDependentSlot(
            string slotName,
            IReadOnlyDictionary<UserSelectionConfiguratorComposition, bool> hasModule,
            IReadOnlyDictionary<string, UserSelectionConfiguratorComposition> slotsByName,
            ICollection<string> slotsForMainModule)
        {
            // Slots without a dependency entry, a dependency that holds a module, and a dependency
            // the main module does not offer all leave the slot visible.
            if (!SlotDependencies.Table.ContainsKey(slotName))
            {
                return false;
            }
            string dependencySlotName = SlotDependencies.Table[slotName];
            if (hasModule[slotsByName[dependencySlotName]])
            {
                return false;
            }
            if (!slotsForMainModule.Contains(dependencySlotName))
            {
                return false;
            }
            // A plain slot, with no sub-slots and no parent, is hidden whenever its dependency is
            // offered and empty. For example, if X depends on Y and Y is offered and empty, X is
            // hidden until a module is plugged into Y.
            if (_compositeSlotNames[slotName].Count == 0 && !_parentSlots.ContainsKey(slotName))
            {
                return true;
            }
            // A composite whose sub-slots are not offered is hidden if any sub-slot of its
            // dependency slot is empty. A dependency without sub-slots gives false here.
            if (_compositeSlotNames[slotName].Count > 0 && !_compositeSlotNames[slotName].Any(slotsForMainModule.Contains))
            {
                return _compositeSlotNames[dependencySlotName].Any(subSlot => !hasModule[slotsByName[subSlot]]);
            }
            // A composite that does have offered sub-slots is not hidden at this step.
            if (!_parentSlots.ContainsKey(slotName))
            {
                return false;
            }
            // A sub-slot is hidden unless the slot that its parent composite depends on holds a
            // module. The parent must have its own dependency entry, or the lookup throws.
            if (hasModule[slotsByName[SlotDependencies.Table[_parentSlots[slotName]]]])
            {
                return false;
            }
            return true;
        }
    }
}
