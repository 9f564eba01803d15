/*
 * Auto rule that sets the SIMATIC SIPLUS catalog on each selected device through RuleHelper, using
 * the product service.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseSetSimaticSiplusCatalogRule : BaseDeviceAutoRule
    {
        public BaseSetSimaticSiplusCatalogRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A device graph without a device is skipped silently.
            if (device == null)
            {
                return;
            }

            RuleHelper.SetSimaticSiplusCatalog(device, ProductService);
        } 
    }
}
