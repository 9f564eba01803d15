/*
 * Rack and slot creation plus power-capacity rules for HCS devices. Slot names come from
 * CreateSlotNames ("CIM_0", "CIM_1", then "POM_1" upward) or from CreateSlotNamesWithoutCim
 * ("POM_1" to "POM_12"). 4200 racks are switched to ordered with quantity 1, while 4300 racks keep
 * the defaults of 0 and not ordered. Temperature and power values are read from business-object
 * properties, falling back to 25 and 10 when the properties are missing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Siplus_Hcs
{
    public static class Helper
    {
        private const double MaxPowerCapacityLowend = 16F;
        private const double MaxPowerCapacityMidrange230V = 23F;
        private const double MaxPowerCapacityMidrange277V = 27.7;
        private const int DefaultSlotQuantity = 14;
        private const string Cim = "CIM";
        private const string Pom = "POM";
        private const int DefaultTemperature = 25;
        private const double DefaultPowerCapacity = 10F;

        /// <summary>
        /// Linear in temperature. At 25 the standard-voltage result is 15 - 5 = 10 and the other is
        /// 17.8 - 5.5 = 12.3.
        /// </summary>
        public static double CalculateFanPowerCapacity(int temperature, bool standardVoltage)
        {
            if (standardVoltage)
            {
                return 15d - .2 * temperature;
            }
            return 17.8 - .22 * temperature;
        }

        /// <summary>
        /// Up to 40 a constant cap applies (23 or 27.7). Above 40 it is derated linearly: at 50
        /// this gives 41 - 22.5 = 18.5 for the standard supply and 48.8 - 26.5 = 22.3 otherwise.
        /// </summary>
        private static double CalculateMaxPowerCapacityForMidrange(bool hasStandardPowerSupply, int maxTemperature)
        {
            if (hasStandardPowerSupply)
            {
                if (maxTemperature > 40)
                {
                    return 41d - .45 * maxTemperature;
                }
                return MaxPowerCapacityMidrange230V;
            }

            if (maxTemperature > 40)
            {
                return 48.8 - .53 * maxTemperature;
            }
            return MaxPowerCapacityMidrange277V;
        }

        private static void ChangeRackPropertiesFor4200(Rack rack)
        {
            rack.ProposedOrderQuantity = 1;
            rack.IsOrder = true;
        }

        /// <summary>
        /// Uses the first rack MLFB listed for the device type. The rack starts unordered with
        /// quantity 0 and "RackLength" set to "Auto".
        /// </summary>
        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device, IProductService productService)
        {
            var rackMlfbs = Mlfbs.GetRacksForDeviceType(device.DeviceTypeId, productService);
            var mlfb = rackMlfbs.FirstOrDefault();
            var rack = solutionGraph.CreateRack(device, mlfb);
            rack.ProposedOrderQuantity = 0;
            rack.IsOrder = false;
            rack.Properties.Add("RackLength", "Auto");
            return rack;
        }

        public static Rack CreateRackAndSlotsForHcs4200(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var rack = CreateRack(solutionGraph, device, productService);
            ChangeRackPropertiesFor4200(rack);
            var slotNames = CreateSlotNames(DefaultSlotQuantity);

            solutionGraph.CreateSlots(rack, slotNames);
            return rack;
        }

        public static Rack CreateRackAndSlotsForHcs4200WithoutCim(Device device, ISolutionGraph solutionGraph, IProductService productService)
        {
            var rack = CreateRack(solutionGraph, device, productService);
            ChangeRackPropertiesFor4200(rack);
            CreateSlotsForHcs4200(solutionGraph, rack, CreateSlotNamesWithoutCim(12));
            return rack;
        }

        public static Rack CreateRackAndSlotsForHcs4300(Device device, ISolutionGraph solutionGraph, IProductService productService, int slots = DefaultSlotQuantity)
        {
            var rack = CreateRack(solutionGraph, device, productService);
            var slotNames = CreateSlotNames(slots);
            solutionGraph.CreateSlots(rack, slotNames);
            return rack;
        }

        /// <summary>
        /// Lazily yields names: index 0 and 1 become "CIM_0" and "CIM_1", and later indexes are
        /// shifted down by one. The default 14 therefore gives "CIM_0", "CIM_1", "POM_1" to
        /// "POM_12".
        /// </summary>
        public static IEnumerable<string> CreateSlotNames(int slots = DefaultSlotQuantity)
        {
            for (var i = 0; i < slots; i++)
            {
                if (i == 0 || i == 1)
                {
                    yield return Cim + "_" + i;
                }
                else
                {
                    var index = i - 1;
                    yield return Pom + "_" + index;
                }
            }
        }

        public static IEnumerable<string> CreateSlotNamesWithoutCim(int slots = 12)
        {
            for (var i = 1; i <= slots; i++)
            {
                yield return Pom + "_" + i;
            }
        }

        public static void CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            // Returns without changes when the rack already has any slot, so repeated calls do not
            // add a second set.
            var slotsOfRack = RackHelper.GetSlots(solutionGraph, rack).ToList();
            if (slotsOfRack.Any())
            {
                return;
            }

            solutionGraph.CreateSlots(rack, CreateSlotNames(DefaultSlotQuantity));
        }

        /// <summary>
        /// Positions start at 2, so positions 0 and 1 are not created. Each slot gets the next
        /// position in the order the names are enumerated.
        /// </summary>
        public static void CreateSlotsForHcs4200(ISolutionGraph solutionGraph, Rack rack, IEnumerable<string> slotNames)
        {
            var position = 2;
            foreach (var slotName in slotNames)
            {
                var slot = SolutionFactory.CreateSlot();
                slot.Name = slotName;
                slot.SlotPositionInRack = position;
                RackHelper.AddSlot(solutionGraph, rack, position, slot);
                position++;
            }
        }

        public static int GetMaxOrDefaultTemperature(Cyravex.Business.Model.IBusinessObject device)
        {
            object maxTemperatureForBackplaneInterface;
            // A missing or null "TemperatureMax" falls back to 25. Otherwise the value is
            // converted with Convert.ToInt32.
            device.Properties.TryGetValue("TemperatureMax", out maxTemperatureForBackplaneInterface);
            if (maxTemperatureForBackplaneInterface == null)
            {
                return DefaultTemperature;
            }
            return System.Convert.ToInt32(maxTemperatureForBackplaneInterface);
        }

        public static double GetMaxPowerCapacityMidrange(Device device)
        {
            var temperature = GetMaxOrDefaultTemperature(device);
            // Only the exact value "Ac230" selects the standard-supply formula. Any other value
            // uses the 277 V branch.
            return CalculateMaxPowerCapacityForMidrange(
                GraphPropertiesHelper.GetStringPropery(device, "SupplyVoltage230V277Vac") == "Ac230", temperature);
        }

        private static double GetPowerOutputCapacity(Cyravex.Business.Model.IBusinessObject module)
        {
            object powerCapacity;
            module.Properties.TryGetValue("PowerCapacity", out powerCapacity);
            if (powerCapacity == null)
            {
                return DefaultPowerCapacity;
            }
            // Parsed with the invariant culture, so a stored "12.5" is read the same regardless of
            // the user's locale. A missing value gives 10.
            return System.Convert.ToDouble(powerCapacity, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lazy projection: one capacity per module, in input order, with no summing.
        /// </summary>
        public static IEnumerable<double> GetPowerOutputModulesPowerCapacity(IEnumerable<Module> powerOutputModules)
        {
            return powerOutputModules.Select(GetPowerOutputCapacity);
        }
    }
}
