/*
 * Warns about a device with configuration control where a module is set to run without its own
 * base unit and carries a base unit with infeed, yet a module further along the same rack has a
 * base unit without infeed. OnDeviceSelected walks racks and slots to find the first kind of
 * module. It hands each later slot position to IsBaseUnitOrderedWithoutInfeed. At most one
 * violation is raised per device, since the first hit returns.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class ConfigurationControlBaseUnitInfeedMissingRule : BaseDeviceRuleEt200Sp
    {
        #region Constructor 

        public ConfigurationControlBaseUnitInfeedMissingRule()
        {
            RuleType = "Warning";
        }

        #endregion //*Constructor

        #region Override BaseDeviceRuleEt200Sp

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Devices whose ConfigurationControl property is not true are skipped entirely.
            if (!device.GetBooleanPropery("ConfigurationControl"))
                return;

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var slots = deviceGraph.GetSlots(rack).ToList();

                foreach (var slot in slots)
                {
                    var module = deviceGraph.GetModule(slot);

                    if (module == null)
                        continue;

                    // Only modules configured as WithoutBaseUnit are sources; their accessories
                    // are then filtered to base units whose Einspeisung value is "Mit".
                    if (module.Properties.GetKeyValue("ConfigurationControlBaseUnit") as string != "WithoutBaseUnit")
                        continue;

                    var baseUnit = deviceGraph.GetAccessories(module).Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit")).
                        Where(article => ProductService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() == "Mit");

                    foreach (var article in baseUnit)
                    {
                        // Scans slot positions after the source module, up to the number of slots
                        // in the rack; e.g. a source at position 2 in a rack of 6 slots checks
                        // positions 3, 4 and 5.
                        for (var rackSlot = slot.SlotPositionInRack + 1; rackSlot < slots.Count; rackSlot++)
                        {
                            if (IsBaseUnitOrderedWithoutInfeed(deviceGraph, rack, rackSlot))
                            {
                                ConstraintViolations.Add(new RuleConstraintViolation
                                {
                                    Parent = device,
                                    Object = article,
                                    Rule = this,
                                    InvolvedObjects = new object[] { article }
                                });
                                // Leaves the whole method, not just the inner loops, so later
                                // racks and modules are not checked.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if the slot at slotId holds a module that is not configured
        /// WithoutBaseUnit and has a BaseUnit accessory whose Einspeisung is "Ohne". An empty slot
        /// or a missing module gives false.
        /// </summary>
        private bool IsBaseUnitOrderedWithoutInfeed(ISolutionGraph deviceGraph, Rack rack, int slotId)
        {
            var solutionSlot = deviceGraph.GetSlot(rack, slotId);
            if (null == solutionSlot)
                return false;
            var module = deviceGraph.GetModule(solutionSlot);
            if (null == module)
                return false;

            if (module.Properties.GetKeyValue("ConfigurationControlBaseUnit") as string == 
                "WithoutBaseUnit")
                return false;

            foreach (var article in deviceGraph.GetAccessories(module))
            {
                if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit"))
                {
                    if (ProductService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString() ==
                        "Ohne")
                        return true;
                }
            }
            return false;
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion //*Override BaseDeviceRuleEt200Sp
    }
}
