/*
 * Flags ScalanceX500 devices whose extension racks hold more power-supply racks than the central
 * rack's MaxPowerSupplyRacks property allows. Rules deriving from BaseDeviceRuleScalanceX500 run
 * only after a passed fact for AllAutoRulesCompletedRule exists. On a violation, the rule records
 * the central rack and the limit, then retracts the device and its subgraph.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Cyravex.Rule.Fact;


namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500
{
    public class ReachedMaxPowerSupplyRule : BaseDeviceRuleScalanceX500
    {
        public ReachedMaxPowerSupplyRule()
        {
            RuleType = "Error";
        }

        private bool IsRackPowerSupply(Rack rack)
        {
            return ProductService.IsMemberOfArticleGroup(rack.Mlfb, "Powermodule");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // Without a rack typed Central there is no limit to read, so the device passes
            // unchecked.
            var central = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault(rack => rack.RackType == "Central");

            if (null == central)
            {
                return;
            }

            var maxPwrSupply = ProductService.GetArticlePropertyValue(central.Mlfb, "MaxPowerSupplyRacks").AsInt();

            // Counts only Extension racks in the Powermodule article group; the central rack
            // itself is not counted. Example: with a limit of 2, three such racks give 3 > 2 and a
            // violation, while exactly 2 passes.
            if (DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Extension").Count(IsRackPowerSupply) <= maxPwrSupply)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { central, maxPwrSupply }
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceX500" == d.DeviceTypeId);
        }
    }

    public abstract class BaseDeviceRuleScalanceX500 : BaseDeviceRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any())
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Built fresh on every read. It resolves the global IProductService, throwing a
        /// RuleException if that is null. It then asks CalculationServiceLocator for the service of
        /// a ScalanceX500 DeviceType using that type's device family.
        /// </summary>
        protected ICalculationService CalculationService
        {
            get
            {
                IProductService productService = FactLocator.ResolveGlobal<IProductService>();

                if (null == productService)
                {
                    throw new RuleException(this, "No IProductService");
                }

                var family = productService.GetDeviceFamily("ScalanceX500");

                return CalculationServiceLocator.GetCalculationService(new DeviceType("ScalanceX500", family), productService);
            }
        }
    }
}
