/*
 * Sets default device properties for S7_400 devices. OnDeviceSelected only records each selected
 * device graph in WhenResults. The work happens in Then, which treats the first root node of each
 * recorded graph as the Device and passes it, together with the product service, to
 * SetDefaultDeviceProperties. Then finally inserts the passed fact that AllAutoRulesCompletedRule
 * checks.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using static Cyravex.SelectionTool.Business.Rules.RuleHelper;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel stellt sicher, dass die Eigenschaften eines Devices gesetzt sind.
    /// </summary>
    /// <remarks>
    /// Das sind z. B. die angegebenen Wandtemperaturstufen. Sollten diese nicht gesetzt sein, werden sie hier gesetzt.
    /// </remarks>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        private readonly IProductService _productService;

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // The service is fetched once when the rule is constructed, so the locator has to be
            // able to supply an IProductService at that point.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint
            {
                Object = deviceGraph,
                Rule = this
            });
        }

        public override void Then()
        {
            base.Then();

            foreach (var newGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var newGraphInterface = (IGraph)newGraph;
                if (newGraphInterface != null)
                {
                    // If the first root node is missing or is not a Device, Then stops with a
                    // RuleException before the passed fact is inserted.
                    var device = newGraphInterface.RootNodes.FirstOrDefault() as Device;
                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }
                    SetDefaultDeviceProperties(_productService, device);
                }
            }
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}
