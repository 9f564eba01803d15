/*
 * Handles drive and motor devices whose "IsDtCompleted" property parses as false: it clears the
 * order flag on the device's first Module article when that flag is set, then replaces the device
 * subgraph. OnDeviceSelected records each qualifying graph, device and module as a three-element
 * array, and Then unpacks these arrays. After the loop, Then inserts a passed-fact for this rule.
 */
namespace Cyravex.SelectionTool.Business.Rules.DriveTechnology.Auto
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using System.Linq;

    public class SetOrderPropertyByDeviceAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            var isDtCompletedValue = device.GetProperty("IsDtCompleted");

            if (isDtCompletedValue == null)
            {
                return;
            }

            var isDtCompleted = false;
            // A value that is not a parsable boolean, or that is true, skips the device, so only
            // an explicit false goes on. For example "False" proceeds, while "yes" or "True"
            // returns.
            if (!bool.TryParse(isDtCompletedValue.ToString(), out isDtCompleted) || isDtCompleted)
            {
                return;
            }

            var module = DeviceHelper.GetArticles<Module>(deviceGraph, device).FirstOrDefault();

            if (module == null || !module.IsOrder)
            {
                return;
            }

            // The graph, device and module are stored in that order; Then reads them back by index
            // 0, 1 and 2.
            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, module }, this));
        }

        public override void Then()
        {
            base.Then();
            // This global graph is the one the device subgraph is replaced into.
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var result in GetWhenResultObjects<object[]>())
            {
                // Only the three-element arrays built in OnDeviceSelected are processed.
                if (result.Length != 3)
                {
                    continue;
                }

                var deviceGraph = result[0] as ISolutionGraph;
                var device = result[1] as Device;
                var module = result[2] as Module;

                if (null == module)
                {
                    continue;
                }

                module.IsOrder = false;
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
            }

            // The fact is inserted after the loop whether or not any module was changed.
            FactLocator.Insert(new RulePassedFact<SetOrderPropertyByDeviceAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "Drives" || d.DeviceTypeId == "Motors");
        }
    }
}
