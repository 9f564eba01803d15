/*
 * Adds an Info-level notice when an Siplus_Hcs4200 device with at least two racks has modules of
 * the PowerOutputModule article group in both its first and its second rack. The whole check runs
 * in OnDeviceSelected, which uses GetPoms to filter each rack's plugged modules by article group.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Gibt einen Hinweis aus, wenn sowohl im ersten als auch im zweiten Rack Steckbaugruppen gesteckt sind.
    /// </summary>
    public class FanModuleFor2NdRackPowerOutputModuleWarningRule : BaseDeviceRule
    {
        public FanModuleFor2NdRackPowerOutputModuleWarningRule()
        {
            // Reported at Info severity, so the notice is only a hint.
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();
            // With fewer than two racks there is no second rack to compare, so nothing is
            // reported.
            if (racks.Count < 2)
            {
                return;
            }

            // Only the first two racks, in the order GetRacks returns them, are inspected. Any
            // further racks are ignored.
            var rack0 = racks.First();
            var rack1 = racks[1];
            var rack0Poms = GetPoms(deviceGraph, rack0);
            var rack1Poms = GetPoms(deviceGraph, rack1);

            if (rack0Poms.Any() && rack1Poms.Any())
            {
                // The notice carries an empty set of involved objects; the device serves as both
                // parent and object.
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Parent = device,
                    Object = device,
                    InvolvedObjects = new object[0],
                    Rule = this
                });
            }
        }

        private List<Module> GetPoms(ISolutionGraph deviceGraph, Rack rack)
        {
            return RackHelper.GetPluggedModules(deviceGraph, rack).Where(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains(ArticleGroups.PowerOutputModule)).ToList();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
