/*
 * Info rule that flags a device when any module plugged in its racks belongs to the ForeignProduct
 * article group. The violation is raised inside OnDeviceSelected, so no Then step is involved.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseForeignProductPluggedInDeviceRule : BaseDeviceRule
    {
        public BaseForeignProductPluggedInDeviceRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var thisDevice = GetDevice(deviceGraph);
            
            if (null == thisDevice)
            {
                return;
            }

            // Any stops at the first foreign-product module, so a device gets at most one
            // violation from this check.
            if (DeviceHelper.GetModulesPluggedInRacks(deviceGraph, thisDevice).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, ArticleProperties.Values.ArticleGroup.ForeignProduct)))
            {
                ConstraintViolations.Add(new RuleConstraintViolation(thisDevice, this));
            }
        }
    }
}
