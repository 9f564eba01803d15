/*
 * Warns about motor starter modules on an ET200_SP device that have no fan yet and whose 500V sum
 * current reaches the fan-free limit for the device's maximum temperature. The limit comes from a
 * temperature-keyed table chosen by starter kind. A starter counts as having a fan if its article
 * already includes one or a Fan accessory is plugged on it. Each such starter gets its own
 * violation with the module first among the involved objects, and Correct later reads that module
 * to plug a fan accessory onto it. Then() inserts a passed fact for the rule after the base work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Units;
using SolutionFactory = Cyravex.Business.SelectionTool.Model.SolutionFactory;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class MotorstarterNeedsFanRule : BaseDeviceRuleEt200Sp, IRuleConstraintViolationCorrection
    {
        /// <summary>
        /// Amperes allowed without a fan for direct starters, keyed by exact temperature; lookups
        /// need an exact key, so 42 finds nothing.
        /// </summary>
        private static readonly IDictionary<int, double> DirectStarterFanDerating = new Dictionary<int, double>
        {
            {35, 9.0},
            {40, 6.0},
            {45, 4.5},
            {50, 3.0},
            {55, 2.0},
            {60, 1.0},
        };

        /// <summary>
        /// Same for reverse starters, starting lower at 25 and reaching 0 A at 60.
        /// </summary>
        private static readonly IDictionary<int, double> ReverseStarterFanDerating = new Dictionary<int, double>
        {
            {25, 9.0},
            {30, 7.0},
            {35, 5.0},
            {40, 4.0},
            {45, 3.0},
            {50, 2.0},
            {55, 1.0},
            {60, 0.0},
        };

        public MotorstarterNeedsFanRule()
        {
            RuleType = "Warning";
        }

        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            // The graph to change is resolved globally from the fact locator rather than taken
            // from the violation.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Relies on OnDeviceSelected putting the module first; anything else returns false and
            // changes nothing.
            var motorStarterModule = violation.InvolvedObjects.FirstOrDefault() as Module;
            if (null == motorStarterModule)
            {
                return false;
            }

            var fanAccessory = SolutionFactory.CreateAccessory("3RW4928-8VB00");
            solutionGraph.AddAccessory(motorStarterModule, fanAccessory);

            return true;
        }

        private int GetDeviceTemperatureMax(Device device)
        {
            var propertyTemp = device.Properties.GetKeyValue("TemperatureMax") as string;

            if (string.IsNullOrEmpty(propertyTemp))
            {
                throw new RuleException(this,
                    $"TempatureMax property is not set on device {device.Name}.");
            }

            // If TryParse fails, the out value is 0 and that 0 is returned as the temperature.
            int propertyTempInt;
            int.TryParse(propertyTemp, out propertyTempInt);

            return propertyTempInt;
        }

        /// <summary>
        /// Looks up the limit for the given kind; a temperature missing from the table or an
        /// unknown kind yields 0.
        /// </summary>
        private static double GetMaxSumCurrent500V(int deviceTemperature, string articleGroup)
        {
            switch (articleGroup)
            {
                case "DirectStarter":
                    return DirectStarterFanDerating.ContainsKey(deviceTemperature)
                        ? DirectStarterFanDerating[deviceTemperature]
                        : 0;
                case "ReverseStarter":
                    return ReverseStarterFanDerating.ContainsKey(deviceTemperature)
                        ? ReverseStarterFanDerating[deviceTemperature]
                        : 0;
                default:
                    return 0;
            }
        }

        private ValueWithUnit GetModuleSumCurrent500V(Module module)
        {
            var propertySumCurrent500V = module.Properties.GetKeyValue("SumCurrent500V") as string;

            // A missing or empty property counts as 0 A.
            if (string.IsNullOrEmpty(propertySumCurrent500V))
            {
                return ValueWithUnit.Create(0, Unit.Ampere);
            }

            return ValueWithUnit.Create(propertySumCurrent500V, Unit.Ampere);
        }

        private IEnumerable<Module> GetMotorStartersNeedsFan(ISolutionGraph deviceGraph, Device device)
        {
            var modules =
                deviceGraph.GetModules(device, false)
                    .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter"));
            
            // IsFanNeeded runs first, so a device without TemperatureMax throws from
            // GetDeviceTemperatureMax even for starters that already have a fan. The filter is
            // lazy and runs only when the caller enumerates it.
            return modules.Where(motorStarterModule => IsFanNeeded(ProductService, device, motorStarterModule) && !MotorstarterHasAlreadyFan(deviceGraph, motorStarterModule));
        }

        private bool IsFanAlreadyPlugged(ISolutionGraph solutionGraph, Module motorStarterModule)
        {
            return solutionGraph.GetAccessories(motorStarterModule).Any(accessory =>
                ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Fan"));
        }

        /// <summary>
        /// Example: a direct starter at TemperatureMax 40 has a 6 A limit, so 6 A or more needs a
        /// fan. A module in neither group keeps the 0 A limit and needs a fan for any current of 0
        /// A or more. The reverse check comes second, so it wins for a module in both groups.
        /// </summary>
        private bool IsFanNeeded(IProductService productService, Device device, Module module)
        {
            var isDirectStarter = productService.IsMemberOfArticleGroup(module.Mlfb, "DirectStarter");
            var isReverseStarter = productService.IsMemberOfArticleGroup(module.Mlfb, "ReverseStarter");
            var deviceTemperature = GetDeviceTemperatureMax(device);
            var currentValue = GetModuleSumCurrent500V(module);
            var currentLimit = ValueWithUnit.Create(0, Unit.Ampere);
            if (isDirectStarter)
            {
                currentLimit = ValueWithUnit.Create(GetMaxSumCurrent500V(deviceTemperature, "DirectStarter"),
                    Unit.Ampere);
            }

            if (isReverseStarter)
            {
                currentLimit = ValueWithUnit.Create(GetMaxSumCurrent500V(deviceTemperature, "ReverseStarter"),
                    Unit.Ampere);
            }

            return currentValue >= currentLimit;
        }

        /// <summary>
        /// A fan counts as present if Et200SpHelper reports one included with the article or a
        /// Fan-group accessory is plugged on the module.
        /// </summary>
        private bool MotorstarterHasAlreadyFan(ISolutionGraph solutionGraph, Module motorStarterModule)
        {
            var hasTypicalAccessory = Et200SpHelper.IsFanAlreadyIncludedForArticle(ProductService, motorStarterModule.Mlfb);
            var hasVoutedAccessory = IsFanAlreadyPlugged(solutionGraph, motorStarterModule);

            return hasTypicalAccessory || hasVoutedAccessory;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // take of modules within the device
            var motorStarteresWithoutFan = GetMotorStartersNeedsFan(deviceGraph, device).ToList();
            if (!motorStarteresWithoutFan.Any())
            {
                return;
            }

            // bad news, some did not find a matching fan
            foreach (var motorStarter in motorStarteresWithoutFan)
            {
                // The involved objects are the module, its configured 500V sum current and the
                // product service's value for the article, both as display values; Correct reads
                // only the first.
                var modulSumCurrent500V = GetModuleSumCurrent500V(motorStarter);
                var optionSumCurrent500V = ProductService.GetArticlePropertyValue(motorStarter.Mlfb, "SumCurrent500V");
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        motorStarter,
                        modulSumCurrent500V.AsDisplayValue(),
                        optionSumCurrent500V.AsDisplayValue()
                    }

                });
            }
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<MotorstarterNeedsFanRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
