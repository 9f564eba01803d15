/*
 * Builds an ET 200SP station in one central rack, plugging modules in slot order and choosing a
 * base unit for each. Before a row is added, SetCurrentModuleProperties must store it and cache
 * its candidate base units. AddModuleWithBaseUnit then sends the row down one of four paths:
 * communication processor, motor starter, energy meter or standard. A base unit with infeed is
 * needed when the load-group current calculation says so, or when the sequence switches between
 * ASi and non-ASi modules. Base units added without infeed are remembered, so
 * InsertAdditionalLoadGroups can later upgrade some of them to their infeed variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200SpBuilder : BuilderBase
    {
        /// <summary>
        /// Each entry pairs a base-unit accessory added without infeed with the article number of
        /// its infeed variant. AddBaseUnit fills the list and InsertAdditionalLoadGroups consumes
        /// it, rewriting the accessory in place.
        /// </summary>
        private readonly IList<Tuple<Accessory, string>> _upgradeableBaseUnits = new List<Tuple<Accessory, string>>();
        private readonly Rack _rack;
        /// <summary>
        /// The IM's MaxModuleCount plus one; CreateSlots reads it to name the rack's slots.
        /// </summary>
        private readonly int _slotCount;

        /// <summary>
        /// Candidate base units for the current row, cached by SetCurrentModuleProperties; each is
        /// null when no accessory matches that infeed combination. The 24 V/500 V variants are used
        /// only on the motor starter path.
        /// </summary>
        private string _currentBaseUnitWithInfeed;
        private string _currentBaseUnitWithInfeed24VAndWithInfeed500V;
        private string _currentBaseUnitWithInfeed24VAndWithoutInfeed500V;
        private string _currentBaseUnitWithoutInfeed;
        private string _currentBaseUnitWithoutInfeed24VAndWithInfeed500V;

        private string _currentBaseUnitWithoutInfeed24VAndWithoutInfeed500V;
        /// <summary>
        /// The row being added; every path of AddModuleWithBaseUnit reads it, so it stays null
        /// until SetCurrentModuleProperties is called.
        /// </summary>
        private ModuleRowData _currentRow;

        public Et200SpBuilder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo,
            string imMlfb, Project parent)
            : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            AddFailsafeProperty();
            // Set before CreateRack runs, because CreateSlots, which builds the rack's slot names,
            // reads this count; a MaxModuleCount of 12 gives 13.
            _slotCount = ServiceWrapper.GetIntPropertyValue(imMlfb, "MaxModuleCount") + 1;
            _rack = CreateRack(true, "Central", 0);
        }

        protected override int RackOrderQuantity => 0;

        /// <summary>
        /// Base units for the ASi master come from the master's own accessories, not from the
        /// cached row candidates. Infeed need is decided before AddModule. If the module cannot be
        /// plugged, no base unit is added and false is returned.
        /// </summary>
        public bool AddAsiMaster(string mlfb)
        {
            var accessories = ServiceWrapper.GetAvailableAccessories(mlfb).ToList();
            var baseUnitInfeed = ServiceWrapper.FilterByInfeed(accessories, true).FirstOrDefault();
            var baseUnitWithoutInfeed = ServiceWrapper.FilterByInfeed(accessories, false).FirstOrDefault();

            var needsInfeed = NeedsInfeed(mlfb, CurrentModule.Mlfb);

            if (!AddModule(mlfb))
                return false;
            AddBaseUnit(needsInfeed, baseUnitInfeed, baseUnitWithoutInfeed);
            return true;
        }

        /// <summary>
        /// Uses the first member of the BA-Send article group together with its first available
        /// accessory; a missing accessory raises a PlantConfiguratorException.
        /// </summary>
        public void AddBaSendModule()
        {
            var mlfb = ServiceWrapper.GetArticleGroupMembers("ET200_SP", "BA-Send").First();
            AddModule(mlfb);
            var accessory = ServiceWrapper.GetAvailableAccessories(mlfb).FirstOrDefault();
            if (accessory == null)
                throw new PlantConfiguratorException("Accessory for Module BaSend " + mlfb + " not found.");
            AddAccessory(accessory);
        }

        /// <summary>
        /// The infeed variant is chosen only when infeed is needed and one exists. Example:
        /// needsInfeed is false, the infeed candidate is A, and the other is B, a member of the
        /// BaseUnit group. B is added and the pair (B's accessory, A) is recorded, so
        /// InsertAdditionalLoadGroups can later turn it into A.
        /// </summary>
        private void AddBaseUnit(bool needsInfeed, string baseUnitWithInfeed, string baseUnitWithoutInfeed)
        {
            var selectedBaseUnit = needsInfeed && baseUnitWithInfeed != null ? baseUnitWithInfeed : baseUnitWithoutInfeed;
            if (selectedBaseUnit == null)
                return;

            // When the candidate without infeed is not in the BaseUnit article group and infeed is
            // not needed, the infeed variant is used instead.
            if (!ServiceWrapper.ProductService.IsMemberOfArticleGroup(baseUnitWithoutInfeed, "BaseUnit"))
                if (!needsInfeed)
                    selectedBaseUnit = baseUnitWithInfeed;

            var accessory = AddAccessory(selectedBaseUnit);
            if (baseUnitWithInfeed != null && selectedBaseUnit != baseUnitWithInfeed)
            {
                _upgradeableBaseUnits.Add(Tuple.Create(accessory, baseUnitWithInfeed));
            }
        }

        /// <summary>
        /// Picks one of the four motor-starter base units cached for the current row, using the 24
        /// V and 500 V infeed flags; a missing candidate adds nothing.
        /// </summary>
        private void AddBaseUnit500V(bool needsInfeed24V, bool needsInfeed500V)
        {
            string selectedBaseUnit;

            if (needsInfeed24V & needsInfeed500V)
                selectedBaseUnit = _currentBaseUnitWithInfeed24VAndWithInfeed500V;
            else if (needsInfeed24V)
                selectedBaseUnit = _currentBaseUnitWithInfeed24VAndWithoutInfeed500V;
            else if (needsInfeed500V)
                selectedBaseUnit = _currentBaseUnitWithoutInfeed24VAndWithInfeed500V;
            else
                selectedBaseUnit = _currentBaseUnitWithoutInfeed24VAndWithoutInfeed500V;

            if (selectedBaseUnit == null)
                return;

            AddAccessory(selectedBaseUnit);
        }

        /// <summary>
        /// Plugs a fixed cover module, with its fixed base-unit accessory, directly into the given
        /// slot through SlotHelper and the solution graph, bypassing the builder's AddModule and
        /// slot search.
        /// </summary>
        private static void AddBaseUnitCover(ISolutionGraph solutionGraph, Slot slot)
        {
            var module = SolutionFactory.CreateModule("6ES7133-6CV15-1AM0");
            var accessory = SolutionFactory.CreateAccessory("6ES7193-6BP00-0BA0");

            SlotHelper.AddArticle(solutionGraph, slot, module);
            solutionGraph.AddAccessory(module, accessory);
        }

        /// <summary>
        /// Adds the row's module with a fixed base unit and records user selections that name that
        /// base unit and set the energy transformer option to No. Returns true whatever AddModule
        /// returns.
        /// </summary>
        private bool AddEnergyMeterModuleWithBaseUnit()
        {
            AddModule(_currentRow.Mlfb);
            AddAccessory("6ES7193-6BP00-0BD0");

            var userSelection = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("EnergyTransformerSelector.FirstPage.BaseUnit", "6ES7193-6BP00-0BD0"),
                new KeyValuePair<string, string>("EnergyTransformerSelector.FirstPage.EnergyTransformerEnable",
                    "EnergyTransformerSelector.EnergyTransformerEnable.No")
            };
            AddModuleUserSelection(userSelection);

            return true;
        }

        /// <summary>
        /// Requires SetCurrentModuleProperties for this row first. Communication processors get no
        /// base unit, and motor starters take their own path. The dummy infeed module is inserted
        /// before the energy-meter check, so an energy meter can also follow a dummy.
        /// </summary>
        public bool AddModuleWithBaseUnit()
        {
            if (ServiceWrapper.IsCommunicationProcessor(_currentRow.Mlfb))
                return AddModule(_currentRow.Mlfb);

            if (ServiceWrapper.IsMotorStarter(_currentRow.Mlfb))
                return AddMotorStarterModuleWithBaseUnit();

            var dummyModuleNeeded = IsDummyModuleNeeded();
            if (dummyModuleNeeded)
                InsertDummyModuleWithInfeed();

            if (IsEnergyMeter(_currentRow.Mlfb))
                return AddEnergyMeterModuleWithBaseUnit();

            // Evaluated after any dummy insertion and before the row's module is added.
            var needsInfeed = NeedsInfeed(_currentRow.Mlfb, CurrentModule.Mlfb);
            if (AddModule(_currentRow.Mlfb))
            {
                AddBaseUnit(needsInfeed, _currentBaseUnitWithInfeed, _currentBaseUnitWithoutInfeed);
                return true;
            }

            // Removes the dummy again when the row's module could not be plugged.
            if (dummyModuleNeeded)
                RemoveCurrentModule();
            return false;
        }

        /// <summary>
        /// A fan is added only when it is recommended for the motor starter, not already included
        /// with it, and present in the ET200_SP Fan group.
        /// </summary>
        private void AddMotorStarterFanIfNecessary(string motorStarterMlfb)
        {
            if (!Et200SpHelper.IsFanRecomendForArticle(ServiceWrapper.ProductService, motorStarterMlfb))
                return;
            if (Et200SpHelper.IsFanAlreadyIncludedForArticle(ServiceWrapper.ProductService, motorStarterMlfb))
                return;

            var fanMlfb = ServiceWrapper.GetArticleGroupMembers("ET200_SP", "Fan").FirstOrDefault();
            if (fanMlfb == null)
                return;

            AddAccessory(fanMlfb);
        }

        /// <summary>
        /// Both infeed needs are evaluated before the motor starter is added. Afterwards, if the
        /// module in the preceding slot is not a motor starter, a base-unit cover is inserted in
        /// front of the new module, provided a free slot allows the shift.
        /// </summary>
        private bool AddMotorStarterModuleWithBaseUnit()
        {
            var needsInfeed = NeedsInfeed(_currentRow.Mlfb, CurrentModule.Mlfb);
            var needsInfeed500V = NeedsInfeed500V(_currentRow.Mlfb);

            var moduleAdded = AddMotorStarterModuleWithBaseUnit(needsInfeed, needsInfeed500V);

            if (IsMotorStarterDummyBaseUnitNeeded())
                TryInsertBaseUnitCoverModuleInPredecessorSlot();

            return moduleAdded;
        }

        private bool AddMotorStarterModuleWithBaseUnit(bool needsInfeed24V, bool needsInfeed500V)
        {
            // True when the module added before is not a motor starter; in that case the base unit
            // with both 24 V and 500 V infeed is chosen, regardless of the computed needs.
            var isPredecessorMotorStarter = !ServiceWrapper.IsMotorStarter(CurrentModule.Mlfb);

            var moduleAdded = AddModule(_currentRow.Mlfb);

            AddMotorStarterFanIfNecessary(_currentRow.Mlfb);

            if (isPredecessorMotorStarter)
                AddBaseUnit500V(true, true);
            else if (needsInfeed24V & needsInfeed500V)
                AddBaseUnit500V(true, true);
            else if (needsInfeed24V)
                AddBaseUnit500V(true, false);
            else if (needsInfeed500V)
                AddBaseUnit500V(false, true);
            else
                AddBaseUnit500V(false, false);

            return moduleAdded;
        }

        /// <summary>
        /// True when at least one slot at or after the position holds no module, meaning the
        /// following modules can be shifted right by one.
        /// </summary>
        private bool CanMoveSlots(Rack rack, int newSlotPositon)
        {
            return
                SolutionGraph.GetSlots(rack)
                    .Where(slot => slot.SlotPositionInRack >= newSlotPositon && null == SolutionGraph.GetModule(slot))
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .Count() >= 1;
        }

        protected override bool CanPlugWithAdditionalPlugRestrictions(Slot slot, Module module)
        {
            return CatalogFilter.CanPlugInto(slot, module);
        }

        protected override void CreateSlots(Rack rack)
        {
            var slotNames = Et200SpHelper.CreateSlotNames(_slotCount, 33);

            SolutionGraph.CreateSlots(rack, slotNames);
        }

        /// <summary>
        /// Narrows the article's accessories to those matching the auxiliary terminal for the
        /// connection type, then filters by whether temperature capture is required.
        /// </summary>
        private IEnumerable<string> GetConfiguredAccessories(string mlfb, string connectionType, bool needsTemperatureCapture)
        {
            var availableAccessories = ServiceWrapper.GetAvailableAccessories(mlfb);
            var supportedAccessories = ServiceWrapper.FilterByAuxTerminal(availableAccessories, mlfb, connectionType);
            var supportedAccessoriesWithoutTempCapture = ServiceWrapper.FilterByTemperatureCapture(supportedAccessories, needsTemperatureCapture);

            return supportedAccessoriesWithoutTempCapture;
        }

        /// <summary>
        /// Returns the lowest-position slot of the central rack that accepts the module, or null
        /// when none does.
        /// </summary>
        protected override Slot GetPlugableSlot(Module module)
        {
            return
                RackHelper.GetSlots(SolutionGraph, _rack)
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        /// <summary>
        /// Occupied slots strictly after the position, in ascending order; MoveModules relies on
        /// this order for First and Last.
        /// </summary>
        private IEnumerable<Slot> GetSlotsToMove(Rack rack, int newSlotPositon)
        {
            return
                SolutionGraph.GetSlots(rack)
                    .Where(slot => slot.SlotPositionInRack > newSlotPositon && null != SolutionGraph.GetModule(slot))
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .ToList();
        }

        /// <summary>
        /// Upgrades recorded base units to their infeed variants until minLoadGroups infeed-capable
        /// accessories exist, capped by how many upgrades are recorded. A target at or below the
        /// current count upgrades nothing. Must run after the modules have been added.
        /// </summary>
        public void InsertAdditionalLoadGroups(int minLoadGroups)
        {
            // Existing load groups are counted as the direct articles of all modules whose article
            // supports infeed.
            var numberOfInfeedNeedingAccessories = Modules.SelectMany(module => ArticleHelper.GetDirectArticles(SolutionGraph, module))
                .Count(accessory => ServiceWrapper.SupportsInfeed(accessory.Mlfb));

            var numberOfLoadGroupsToInsert = Math.Min(minLoadGroups -
                                                      numberOfInfeedNeedingAccessories, _upgradeableBaseUnits.Count);

            var totalBaseUnitsCanBeUpgraded = _upgradeableBaseUnits.Count;

            for (var numberOfBaseUnitsUpgraded = 0; numberOfBaseUnitsUpgraded < numberOfLoadGroupsToInsert; numberOfBaseUnitsUpgraded++)
            {
                for (var index = 0; index < totalBaseUnitsCanBeUpgraded; index++)
                {
                    // Spreads the k upgrades across the list: upgrade n takes the first index with
                    // (n+1)*total <= (k+1)*(index+1). With 4 recorded units and k=2, upgrade 0
                    // needs 4 <= 3*(index+1), giving index 1. Upgrade 1 needs 8 <= 3*(index+1),
                    // giving index 2.
                    if ((numberOfBaseUnitsUpgraded + 1) * totalBaseUnitsCanBeUpgraded <=
                        (numberOfLoadGroupsToInsert + 1) * (index + 1))
                    {
                        // Changes the article number of the already-added accessory in place
                        // rather than adding another accessory.
                        _upgradeableBaseUnits[index].Item1.Mlfb = _upgradeableBaseUnits[index].Item2;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Plugs the fixed dummy module; if it cannot be plugged, nothing else happens. Its base
        /// unit is the first configured accessory that supports infeed for the row's connection
        /// type and temperature. First throws when no accessory qualifies.
        /// </summary>
        private void InsertDummyModuleWithInfeed()
        {
            if (!AddModule("6ES7133-6CV15-1AM0"))
                return;

            var baseUnitWithInfeed =
                GetConfiguredAccessories("6ES7133-6CV15-1AM0", _currentRow.ConnectionType, _currentRow.Temperature)
                    .First(accessory => ServiceWrapper.SupportsInfeed(accessory));

            AddAccessory(baseUnitWithInfeed);
        }

        private bool IsAsiModule(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, "AsiModule");
        }

        /// <summary>
        /// A dummy is needed only when infeed is required but the current row offers no base unit
        /// with infeed.
        /// </summary>
        private bool IsDummyModuleNeeded()
        {
            return NeedsInfeed(_currentRow.Mlfb, CurrentModule.Mlfb) && _currentBaseUnitWithInfeed == null;
        }

        private bool IsEnergyMeter(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, "EnergyMeter");
        }

        /// <summary>
        /// Evaluates the 500 V load group using a new, unplugged Module for the next article.
        /// </summary>
        private bool IsLoadGroup500VFull(string nextModuleMlfb)
        {
            var nextModule = new Module(nextModuleMlfb);
            var productService = ServiceWrapper.ProductService;

            return CalculationServiceEt200Sp.CalculateLoadGroup500VIsFull(
                Device,
                SolutionGraph,
                nextModule,
                productService);
        }

        /// <summary>
        /// Reads the last row of the load-group current table. A missing row, or a row without
        /// exactly four columns, counts as full and so forces infeed.
        /// </summary>
        private bool IsLoadGroupFull(string nextModuleMlfb)
        {
            var sumCurrentsRow =
                CalculationService.CalculateDataTable("Limits.LoadGroupCurrent", Device, SolutionGraph)
                    .Rows.OfType<System.Data.DataRow>().LastOrDefault();

            if (sumCurrentsRow == null || sumCurrentsRow.ItemArray.Length != 4)
                return true;

            var calculatedCurrent = ((CalculationResult)sumCurrentsRow.ItemArray[3]).ValueWithUnit;
            var loadGroupMaxCurrent = ((CalculationResult)sumCurrentsRow.ItemArray[2]).ValueWithUnit;

            var newDefaultSumCurrent = Et200SpHelper.CalculateDefaultSumCurrent(
                Et200SpHelper.CalculateMaxSumCurrent(Device, nextModuleMlfb, ServiceWrapper.ProductService));

            // Column 3 is compared with column 2 plus the default sum current for the next
            // article. With values 8, 6 and 1, 8 < 7 is false, so this check alone does not call
            // for infeed.
            return calculatedCurrent < loadGroupMaxCurrent + newDefaultSumCurrent;
        }

        /// <summary>
        /// Used after a motor starter is added. Returns true when the module in the slot before the
        /// current slot is not in the MotorStarter group, and false when there is no current slot.
        /// </summary>
        private bool IsMotorStarterDummyBaseUnitNeeded()
        {
            if (CurrentSlot == null)
                return false;
            var predecessorSlot = SolutionGraph.GetPredecessorSlot(CurrentSlot);
            var predecessorModule = SlotHelper.GetModule(SolutionGraph, predecessorSlot);

            return !ServiceWrapper.IsMemberOfArticleGroup(predecessorModule.Mlfb,
                "MotorStarter");
        }

        /// <summary>
        /// Load power never counts as exceeded for this device.
        /// </summary>
        protected override bool LoadPowerExceeded()
        {
            return false;
        }

        /// <summary>
        /// Shifts each module in slotsToMove one slot to the right, starting from the highest
        /// position so no module lands on an occupied slot. Example: modules at 3, 4 and 5 with an
        /// empty successor at 6. Step i=6 moves 5 to 6, i=5 moves 4 to 5, and i=4 moves 3 to 4,
        /// leaving slot 3 free.
        /// </summary>
        private static void MoveModules(ISolutionGraph solutionGraph, ICollection<Slot> slotsToMove)
        {
            // The successor of the last occupied slot. GetSlotsToMove returns every occupied slot
            // after the position, so this slot holds no module. The shift is skipped when it is
            // null.
            var firstEmptySlotAfterModules = SlotHelper.GetSuccessorSlot(solutionGraph, slotsToMove.Last());

            if (null != firstEmptySlotAfterModules && slotsToMove.Count > 0)
            {
                var firstModuleSlotPosition = slotsToMove.First().SlotPositionInRack;
                var firstEmptySlotAfterModulesPosition = firstEmptySlotAfterModules.SlotPositionInRack;
                for (var i = firstEmptySlotAfterModulesPosition; i > firstModuleSlotPosition; i--)
                {
                    var slot = slotsToMove.FirstOrDefault(candidateSlot => candidateSlot.SlotPositionInRack == i - 1);

                    var moduleInSlot = solutionGraph.GetModule(slot);
                    var successorSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slot);

                    SlotHelper.RePlug(solutionGraph, successorSlot, moduleInSlot);
                }
            }
        }

        /// <summary>
        /// Infeed is needed when the load group is full, or when the sequence switches between ASi
        /// and non-ASi modules in either direction. All three checks run, so the load-group
        /// calculation is evaluated every time. An ASi module followed by a non-ASi module gives
        /// true even when current remains.
        /// </summary>
        private bool NeedsInfeed(string mlfb, string previousModuleMlfb)
        {
            var onLoadGroupFull = IsLoadGroupFull(mlfb);
            var onAsiModuleNeedsInfeed = NeedsInfeedAfterAsiModule(mlfb, previousModuleMlfb);
            var onNonAsiModuleNeedsInfeed = NeedsInfeedAfterNonAsiModule(mlfb, previousModuleMlfb);

            return onLoadGroupFull || onAsiModuleNeedsInfeed || onNonAsiModuleNeedsInfeed;
        }

        private bool NeedsInfeed500V(string mlfb)
        {
            return IsLoadGroup500VFull(mlfb);
        }

        private bool NeedsInfeedAfterAsiModule(string mlfb, string previousModuleMlfb)
        {
            return !IsAsiModule(mlfb) && IsAsiModule(previousModuleMlfb);
        }

        private bool NeedsInfeedAfterNonAsiModule(string mlfb, string previousModuleMlfb)
        {
            return IsAsiModule(mlfb) && !IsAsiModule(previousModuleMlfb);
        }

        /// <summary>
        /// After the base handling, every filtered property item for the device type is set to its
        /// default on the newly plugged module; no filter or no items leaves the module unchanged.
        /// </summary>
        protected override void OnModulePlugged(Module module)
        {
            base.OnModulePlugged(module);
            var filter = ArticlePropertyFilterFactory.GetArticlePropertyFilter(Device.DeviceTypeId);
            var keyValueContainer = filter?.GetFilteredPropertyItems(module, SolutionGraph, ServiceWrapper.ProductService);
            if (keyValueContainer?.PropertyGridItems == null)
            {
                return;
            }

            foreach (var item in keyValueContainer.PropertyGridItems)
            {
                module.SetProperty(item.SettingName, item.DefaultValue,true);
            }
        }

        /// <summary>
        /// Must run before AddModuleWithBaseUnit for each row. Stores the row and caches the first
        /// matching base unit for each infeed combination, null where none matches.
        /// </summary>
        public void SetCurrentModuleProperties(ModuleRowData row)
        {
            _currentRow = row;

            var supportedAccessories = GetConfiguredAccessories(row.Mlfb, row.ConnectionType, row.Temperature).ToList();

            _currentBaseUnitWithInfeed =
                ServiceWrapper.FilterByInfeed(supportedAccessories, true).FirstOrDefault();

            _currentBaseUnitWithoutInfeed =
                ServiceWrapper.FilterByInfeed(supportedAccessories, false).FirstOrDefault();

            _currentBaseUnitWithInfeed24VAndWithInfeed500V =
                ServiceWrapper.FilterByInfeedMotorstarter(supportedAccessories, true, true).FirstOrDefault();

            _currentBaseUnitWithInfeed24VAndWithoutInfeed500V =
                ServiceWrapper.FilterByInfeedMotorstarter(supportedAccessories, true, false).FirstOrDefault();

            _currentBaseUnitWithoutInfeed24VAndWithInfeed500V =
                ServiceWrapper.FilterByInfeedMotorstarter(supportedAccessories, false, true).FirstOrDefault();

            _currentBaseUnitWithoutInfeed24VAndWithoutInfeed500V =
                ServiceWrapper.FilterByInfeedMotorstarter(supportedAccessories, false, false).FirstOrDefault();
        }

        /// <summary>
        /// Makes room in front of the new motor starter: occupied slots from the current position
        /// on are shifted right by one. The cover goes into the first of those slots, now empty, so
        /// it sits between the preceding module and the motor starter. Nothing happens when no
        /// empty slot lies at or after the position before the current slot.
        /// </summary>
        private void TryInsertBaseUnitCoverModuleInPredecessorSlot()
        {
            var newSlotPositon = CurrentSlot.SlotPositionInRack - 1;
            var rack = DeviceHelper.GetRacks(SolutionGraph, Device, false).First();

            if (!CanMoveSlots(rack, newSlotPositon))
                return;

            var modulesMoved = GetSlotsToMove(rack, newSlotPositon).ToList();

            MoveModules(SolutionGraph, modulesMoved);

            AddBaseUnitCover(SolutionGraph, modulesMoved.First());
        }
    }
}
