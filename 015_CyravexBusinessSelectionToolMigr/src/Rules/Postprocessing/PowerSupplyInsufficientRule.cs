/*
 * Checks whether the power supply of each migrated ET200_MP or S7_1500 device is strong enough.
 * When gathers (device, graph, source) tuples, but only after AllDevicesMigratedFact and
 * WithoutCPURule's pass fact exist. Then reads the calculation table "Limist.PowerSegments" for
 * each device. If any segment draws more than its maximum, it swaps in the Small power supply and
 * checks again, then tries the Big one, and records an error if the supply is still short.
 * MigrationInfoManager.CurrentMigrationTarget is set per device and cleared at the end. The pass
 * fact is inserted either by When, when there are no candidates, or by Then.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing
{
    public class PowerSupplyInsufficientRule : BaseCreateMigrationRule
    {
        public PowerSupplyInsufficientRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Returns false at the first table row whose consumption sum (column 1) is greater than
        /// its maximum (column 2). For example, a row holding 12.5 and 10 gives false, while 10 and
        /// 10 passes.
        /// </summary>
        bool IsPowerSupplyEnough(ICalculationService calcService, ISolutionGraph deviceGraph, Device device)
        {
            if (calcService == null)
            {
                throw new ArgumentNullException("calcService");
            }

            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (deviceGraph == null)
            {
                throw new ArgumentNullException("deviceGraph");
            }

            // A null table is treated as enough power, so a device without a power table is never
            // changed.
            var table = calcService.CalculateDataTable("Limist.PowerSegments", device, deviceGraph);

            if (table == null)
            {
                return true;
            }
            
            var rows = from DataRow row
                       in table.Rows
                       select row.ItemArray;

            // Rows with fewer than three columns lack the maximum column and are skipped.
            var availableRows = rows.Where(values => values.Length >= 3);

            foreach (var values in availableRows)
            {
                double powerConsumptionSum;
                // Values are parsed with the invariant culture, so "12.5" reads as twelve and a
                // half. A value that fails to parse becomes 0.
                double.TryParse((values[1] as CalculationResult).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out powerConsumptionSum);
                double maxPowerConsumption;
                double.TryParse((values[2] as CalculationResult).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxPowerConsumption);

                if (powerConsumptionSum > maxPowerConsumption)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Puts the given power supply into the slot of the existing power supply, or into slot "0"
        /// of the device's first rack if there is none. It returns without a change when no slot
        /// exists or when ProductService rejects the article for that slot. The AddPowerSupply info
        /// is recorded at most once per device.
        /// </summary>
        void ReplacePowerSupply(Device device, ISolutionGraph deviceGraph, string powerSupplyMlfb, Identifiable source)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }

            if (deviceGraph == null)
            {
                throw new ArgumentNullException("deviceGraph");
            }

            if (string.IsNullOrEmpty(powerSupplyMlfb))
            {
                throw new ArgumentNullException("powerSupplyMlfb");
            }

            // try to find a powersupply
            Slot slot = null;
            Slot oldSlot = null;
            // Only the first article in the "PowerSupply" group is replaced; any further ones stay
            // in the graph.
            Article article = deviceGraph.GetIdentifiables<Article>().FirstOrDefault((item) => ProductService.IsMemberOfArticleGroup(item.Mlfb, "PowerSupply"));
            if (null != article)
            {
                // get the slot and remove it from the graph
                slot = deviceGraph.GetSlot(article);
                oldSlot = slot;
                // The old article is removed before the new one is checked for the slot. If that
                // check fails, the old article is put back into its slot.
                deviceGraph.Remove(article);
            }


            // With no existing power supply, the new one can only go into the slot named "0" of
            // the first rack.
            if (null == slot)
            {
                // no powersupply - get the first rack
                Rack rack = deviceGraph.GetRacks(device).FirstOrDefault();
                if (null == rack)
                {
                    return;
                }

                slot = RackHelper.GetSlot(deviceGraph, rack, (item) => item.Name == "0");
                if (null == slot)
                {
                    // no slot for 0 -> no power supply can be added
                    return;
                }
            }

            var newArticle = SolutionFactory.CreateModule(powerSupplyMlfb);
            // The new module takes over the device's order flag.
            newArticle.IsOrder = device.IsOrder;

            // The last argument passes true to AllowToSelectSlot, and the device type and graph
            // are handed on for the slot check.
            if (!ProductService.AllowToSelectSlot(slot, newArticle.Mlfb, true, device.DeviceTypeId, deviceGraph))
            {
                if (null != oldSlot)
                {
                    // The old article is put back only if one was removed; otherwise the graph is
                    // left as it was before the call.
                    SlotHelper.AddArticle(deviceGraph, oldSlot, article);
                }
                return;
            }


            // add power supply and set slots
            SlotHelper.AddArticle(deviceGraph, slot, newArticle);
            
            // add info and return success
            if (!MigrationInfoManager.InfoEntriesForIdentifiable(device, device).Any(item => item.TextId == PowerSupplyTextId.AddPowerSupply))
            {
                // Then may call ReplacePowerSupply twice for one device (Small, then Big). This
                // check keeps a single AddPowerSupply info for that device.
                MigrationInfoManager.AddInfo(device, PowerSupplyTextId.AddPowerSupply, source);
            }
        }

        /// <summary>
        /// Text ids used for the info that is added and for the error that is recorded when no
        /// supply is sufficient.
        /// </summary>
        public struct PowerSupplyTextId
        {
            public const string AddPowerSupply = "Migration.AddPowerSupply";
            public const string PowerSupplyNotEnough = "Migration.PowerSupplyNotEnough";
        }
        /// <summary>
        /// Article numbers handed to SolutionFactory.CreateModule; Then tries Small before Big.
        /// </summary>
        public struct PowerSupplyTypes
        {
            public const string Small = "6ES7505-0KA00-0AB0";
            public const string Big = "6ES7505-0RA00-0AB0";
        }


        /// <summary>
        /// A null device, graph or source in a When result aborts the whole rule with an exception.
        /// </summary>
        public override void Then()
        {
            base.Then();

            foreach (var item in GetWhenResultObjects<Tuple<Device, ISolutionGraph, Identifiable>>())
            {
                Device device = item.Item1;
                if (null == device)
                {
                    throw new Exception("device is not set.");
                }
                ISolutionGraph deviceGraph = item.Item2;
                if (deviceGraph == null)
                {
                    throw new Exception("graph from device is not set.");
                }
                Identifiable source = item.Item3;
                if (null == source)
                {
                    throw new Exception("source of migration is not set.");
                }
            
                // set migration target for info
                MigrationInfoManager.CurrentMigrationTarget = device;
            
                // The calculation service is resolved per device from its type id and device
                // family, so devices of different types use different services.
                var deviceType = new DeviceType(device.DeviceTypeId, ProductService.GetDeviceFamily(device.DeviceTypeId));
                var calcService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);

                // Escalation trace: if the original supply fails, Small is tried. If Small fails
                // or could not be placed, the graph is rechecked and Big is tried. A failure after
                // that becomes an error.
                if (!IsPowerSupplyEnough(calcService, deviceGraph, device))
                {
                    // 1. change power supply to smaller one
                    ReplacePowerSupply(device, deviceGraph, PowerSupplyTypes.Small, source);
                    if (!IsPowerSupplyEnough(calcService, deviceGraph, device))
                    {
                        // 2. change power supply to bigger one (smaller one still not strong enough)
                        ReplacePowerSupply(device, deviceGraph, PowerSupplyTypes.Big, source);
                        if (!IsPowerSupplyEnough(calcService, deviceGraph, device))
                        {
                            // The error is recorded without a source, unlike the AddPowerSupply
                            // info.
                            MigrationInfoManager.AddError(device, PowerSupplyTextId.PowerSupplyNotEnough);
                        }
                    }
                }
            }

            // remove migration target
            MigrationInfoManager.CurrentMigrationTarget = null;

            // The pass fact is inserted after all tuples are handled, even when errors were
            // recorded.
            FactLocator.Insert(new RulePassedFact<PowerSupplyInsufficientRule>(),this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // All three checks must pass. Waiting for WithoutCPURule means devices it converted to
            // ET200_MP are already included here.
            if (!FactLocator.Exists<AllDevicesMigratedFact>(this))
                {
                return false;
            }

            if (!FactLocator.Exists<RulePassedFact<WithoutCPURule>>(this))
            {
                return false;
            }

            // Candidates from every MigratedSolutionGraphFact are combined into one sequence.
            foreach (var entry in FactLocator.Resolve<MigratedSolutionGraphFact>(this).SelectMany(item => item.MigrationCandidates))
            {
                // Only the first Device in each graph is considered.
                Device migratedDevice = entry.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                if (null == migratedDevice)
                {
                    throw new MigrationException("No migrated device.");
                }

                // Only ET200_MP and S7_1500 devices are checked; all other device types are
                // skipped.
                bool checkController = migratedDevice.DeviceTypeId == "ET200_MP" || migratedDevice.DeviceTypeId == "S7_1500";
                if (checkController)
                {
                    // when result
                    WhenResults.Add(new RuleConstraint(
                                new Tuple<Device,ISolutionGraph,Identifiable>(migratedDevice,entry.SolutionGraph,entry.Source)
                                ,this));
                }
            }

            // With no candidates, the pass fact is inserted here as well as in Then, and When
            // returns false.
            if (!WhenResults.Any())
            {
                FactLocator.Insert(new RulePassedFact<PowerSupplyInsufficientRule>(),this);
            }
            return WhenResults.Any();
        }
    }
}
