/*
 * Applies default device properties to every LOGO8 device. OnDeviceSelected queues each matching
 * device graph. Then takes the first root node of each graph as the device and passes it to
 * RuleHelper.SetDefaultDeviceProperties. It then inserts a passed fact for this rule. The product
 * service is fetched once from ServiceLocator in the constructor, so the locator must be set up
 * before the rule is created.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
{
	public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }


        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }

        public override void Then()
        {
            base.Then();           
            
            foreach (var whenResultsObject in GetWhenResultObjects<ISolutionGraph>())
            {
                // Null entries are skipped without error.
                if (null == whenResultsObject) continue;

                var device = whenResultsObject.RootNodes.FirstOrDefault() as Device;
                // A first root node that is not a Device throws, so devices later in the loop are
                // not processed and the passed fact is not inserted.
                if (null == device) throw new RuleException(this, "device is null");

                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }                        
            
            FactLocator.Insert(new Cyravex.Rule.Fact.RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}
