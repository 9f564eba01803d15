/*
 * Raises an error for CMS2000 devices that carry more than two accessories from the
 * "Cms2000VibMuxModule" article group. Devices within the limit produce no result at all, not even
 * a conformity. A device in violation is retracted, together with its graph, from the fact
 * locator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.IndustrialControls;

namespace Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems
{
    public class MaxTwoVibMuxModuleProBasicUnitRule : IndustrialControlsBaseDeviceRule
    {
        #region Constructors
        public MaxTwoVibMuxModuleProBasicUnitRule()
        {
            RuleType = "Error";
        }
        #endregion

        #region Public Methods
        public override bool When()
        {
            return base.When() && IterateDevices(d => "CMS2000" == d.DeviceTypeId);
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modules = DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false).ToList();

            // Accessories are counted by article group membership. With 2 members the method
            // returns. With 3 it reports a violation that names the first member found.
            if (modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cms2000VibMuxModule")) <= 2)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Parent = device,
                Object = modules.First(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cms2000VibMuxModule")),
                Rule = this
            });

            // The device and its graph are retracted after the violation, so they leave the fact
            // store.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }
        #endregion
    }
}
