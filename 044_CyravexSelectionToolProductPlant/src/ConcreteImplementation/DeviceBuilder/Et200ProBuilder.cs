/*
 * Builds ET 200Pro stations on a single central rack of 18 module slots, with failsafe properties
 * added at construction. BuilderBase calls these overrides to check limits, pick the first fitting
 * slot and react after plugging. Extra plug rules cap frequency converters and motor starters per
 * station. A failsafe frequency converter requests a fixed module to its left unless the station
 * already holds one. Each plugged module triggers accessories chosen by its article groups.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using ProHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.Pro.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200ProBuilder : BuilderBase
    {
        public Et200ProBuilder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph,
            DeviceInfo deviceInfo, Project parent) : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            // The failsafe properties are added before the rack exists, and no other rack is
            // created, so every slot lookup goes to _centralRack.
            AddFailsafeProperty();
            AddFailsafeTypeProperty();
            _centralRack = CreateRack(false, "Central", 0);
        }

        protected override int RackOrderQuantity
        {
            get { return 0; }
        }

        /// <summary>
        /// The station counts as full when either the input or the output current value is strictly
        /// above its maximum.
        /// </summary>
        protected override bool AddressSpaceExceeded()
        {
            var maxAddressSpaceIn = CalculateIntValue("Limits.AdressSpaceIn.Max");
            var maxAddressSpaceOut = CalculateIntValue("Limits.AdressSpaceOut.Max");
            var currentAddressSpaceIn = CalculateIntValue("Limits.AdressSpaceIn.Current");
            var currentAddressSpaceOut = CalculateIntValue("Limits.AdressSpaceOut.Current");
            return currentAddressSpaceIn > maxAddressSpaceIn ||
                   currentAddressSpaceOut > maxAddressSpaceOut;
        }

        /// <summary>
        /// Counts modules already on the station before asking the catalog filter. When Modules
        /// holds five frequency converters, Count returns 5, 5 &gt;= 5 holds and another converter
        /// is refused. Motor starters, meaning any of the four groups IsMotorstarter checks, are
        /// refused from eight.
        /// </summary>
        protected override bool CanPlugWithAdditionalPlugRestrictions(Slot slot, Module module)
        {
            if (IsFrequencyConverter(module.Mlfb) &&
                Modules.Count(m => IsFrequencyConverter(m.Mlfb)) >= 5)
            {
                return false;
            }

            if (IsMotorstarter(module.Mlfb) &&
                Modules.Count(m => IsMotorstarter(m.Mlfb)) >= 8)
            {
                return false;
            }

            return CatalogFilter.CanPlugInto(slot, module);
        }

        /// <summary>
        /// ProHelper.CreateSlotNames supplies the names for 18 modules, and every rack passed in
        /// gets this same layout.
        /// </summary>
        protected override void CreateSlots(Rack rack)
        {
            const int modulesCount = 18;
            var slotNames = ProHelper.CreateSlotNames(modulesCount);
            SolutionGraph.CreateSlots(rack, slotNames);
        }

        /// <summary>
        /// Only a module that is both a frequency converter and failsafe needs a left neighbour. It
        /// gets the fixed failsafe MLFB unless a module with that MLFB is already on the station;
        /// every other case returns null.
        /// </summary>
        protected override string GetNecessaryLeftModule(string currentModuleMlfb)
        {
            if (!IsFrequencyConverter(currentModuleMlfb) || !IsFailSave(currentModuleMlfb))
            {
                return null;
            }

            const string failsaveModuleMlfb = "6ES7148-4FS00-0AB0";

            if (Modules.Any(module => module.Mlfb == failsaveModuleMlfb))
            {
                return null;
            }

            return failsaveModuleMlfb;
        }

        /// <summary>
        /// Returns the first slot, by ascending position, that CanPlugInto accepts, or null when no
        /// slot fits this module.
        /// </summary>
        protected override Slot GetPlugableSlot(Module module)
        {
            var orderedSlots =
                SolutionGraph.GetSlots(_centralRack).OrderBy(slot => slot.SlotPositionInRack);
            return orderedSlots.FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        private bool IsFailSave(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.Failsafe);
        }

        private bool IsFrequencyConverter(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.FrequencyConverter);
        }

        private bool IsImOrCpu(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.Interfacemodule) ||
                ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a module qualifies as a direct starter, reverse
        /// starter or disconnection module, or as a repair switch that is not the safety-local
        /// variant.
        /// </summary>
        private bool IsMotorstarterAndNeedBackplanebus(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.DirectStarter) ||
                ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.ReverseStarter) ||
                ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.DisconnectionModule) ||
                ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.RepairSwitch) &&
                   !ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.RepairSwitchSaftyLocal);
        }

        private bool IsMotorstarter(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MotorStarter) ||
                   ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.RepairSwitch) ||
                   ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.RepairSwitchSaftyLocal) ||
                    ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.DisconnectionModule);
        }

        private bool IsRepairSwitchSaftyLocal(string mlfb)
        {
            return ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.RepairSwitchSaftyLocal);
        }

        protected override bool LoadPowerExceeded()
        {
            return false; // Et 200Pro doesn't have a limitation
        }

        /// <summary>
        /// The four checks are independent, so a module in several groups collects the accessories
        /// of each. For IM/CPU modules, backplane motor starters and frequency converters, the
        /// first available catalog accessory is added through AddAccessory when one exists. Fixed
        /// articles are then created, marked CreatedByAutoRule and attached directly to the module.
        /// </summary>
        protected override void OnModulePlugged(Module module)
        {
            if (IsImOrCpu(module.Mlfb))
            {
                var bringInMlfb = ServiceWrapper.GetAvailableAccessories(module.Mlfb).FirstOrDefault();
                if (bringInMlfb != null)
                {
                    AddAccessory(bringInMlfb);
                }
            }
            if (IsMotorstarterAndNeedBackplanebus(module.Mlfb))
            {
                var bringInMlfb = ServiceWrapper.GetAvailableAccessories(module.Mlfb).FirstOrDefault();
                if (bringInMlfb != null)
                {
                    AddAccessory(bringInMlfb);
                }

                // Attached without looking at existing accessories; the two fixed articles below
                // are attached only if the module does not already carry that MLFB.
                var accessory = SolutionFactory.CreateAccessory("3RK1922-2BA00");
                accessory.Properties.Add(ArticleProperties.Keys.CreatedByAutoRule, bool.TrueString);
                SolutionGraph.AddAccessory(module, accessory);
            }
            if (IsFrequencyConverter(module.Mlfb))
            {
                var bringInMlfb = ServiceWrapper.GetAvailableAccessories(module.Mlfb).FirstOrDefault();
                if (bringInMlfb != null)
                {
                    AddAccessory(bringInMlfb);
                }

                if (SolutionGraph.GetAccessories(module).All(a => a.Mlfb != "6SL3260-2TA00-0AA0"))
                {
                    var accessory = SolutionFactory.CreateAccessory("6SL3260-2TA00-0AA0");
                    accessory.Properties.Add(ArticleProperties.Keys.CreatedByAutoRule, bool.TrueString);
                    SolutionGraph.AddAccessory(module, accessory);
                }
            }
            if (IsRepairSwitchSaftyLocal(module.Mlfb))
            {
                if (SolutionGraph.GetAccessories(module).All(a => a.Mlfb != "3RK1922-2BA01"))
                {
                    var accessory = SolutionFactory.CreateAccessory("3RK1922-2BA01");
                    accessory.Properties.Add(ArticleProperties.Keys.CreatedByAutoRule, bool.TrueString);
                    SolutionGraph.AddAccessory(module, accessory);

                }
            }
        }

        private readonly Rack _centralRack;
    }
}
