/*
 * An info rule for ET200_SP devices. It flags a module in the CompensationTypeRDT article group
 * when that module's base unit has a BuType other than A1. It walks the device's modules in order
 * and stops at the first module without a base unit or at the first mismatch, so each call adds at
 * most one violation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class RtdTcModulThermocoupleRule : BaseDeviceRuleEt200Sp, Cyravex.Business.Rules.IAcknowledgebalRule
    {
        /// <summary>
        /// Marking the rule as Info gives its violations the Info rule type instead of the base
        /// class default.
        /// </summary>
        public RtdTcModulThermocoupleRule()
        {
            base.RuleType = "Info";
        }
        private IEnumerable<Module> GetRtdTcModules(ISolutionGraph deviceGraph, Device device, IProductService productService)
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }
            if (null == productService)
            {
                throw new ArgumentNullException("productService");
            }

            // The device and productService arguments are checked for null. deviceGraph is not
            // checked here.
            return DeviceHelper.GetModules(deviceGraph, device, false).Where(module => productService.IsMemberOfArticleGroup(module.Mlfb, "CompensationTypeRDT"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modules = GetRtdTcModules(deviceGraph, device, ProductService).ToList();

            if (!modules.Any())
            {
                return;
            }

            // A base unit with BuType A1 lets the loop go on to the next module.
            foreach (var module in modules)
            {
                var baseUnit = ModuleHelper.GetAccessories(deviceGraph, module)
                    .FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit"));

                if (null == baseUnit)
                {
                    return;
                }
                var unitType = ProductService.GetArticlePropertyValue(baseUnit.Mlfb, "BuType");

                if (unitType.AsString() != "A1")
                {
                    // The violation holds the module and its actual BuType string, which lets the
                    // message show what was found instead of A1.
                    this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects =  new object[] { module, unitType.AsString() }});
                    return;
                }
            }
        }

        /// <summary>
        /// The rule applies only when the base conditions hold and at least one device has
        /// DeviceTypeId ET200_SP.
        /// </summary>
        public override bool When()
        {
            return (base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId));
        }
    }
}
