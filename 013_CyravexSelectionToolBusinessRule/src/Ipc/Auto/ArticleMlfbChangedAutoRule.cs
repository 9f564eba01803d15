/*
 * Flags IPC modules whose article number differs from the BasicMlfb that the product catalog holds
 * for the device type. When keeps the IPC device types, OnDeviceSelected records each resolvable
 * device as a when-result, and Then compares each device's first module against the catalog value
 * and sets MlfbChanged to True on a mismatch. Then ends by marking the rule done.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto
{
    public class ArticleMlfbChangedAutoRule : BaseDeviceAutoRule
    {
        public ArticleMlfbChangedAutoRule()
        {
            // --> Diese Regeln laufen Automatisch und global ab
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var dev = GetDevice(deviceGraph);

            if (null == dev)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint
            {
                Object = dev,
                Rule = this
            });
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (solutionGraph == null)
            {
                // The global solution graph is needed to look up each device's modules, so without
                // it the whole run fails rather than skipping devices.
                throw new RuleException(this, "missing solution graph");
            }

            var deviceResults = WhenResults.Where(item => item.Object is Device).ToList();

            if (deviceResults.Any())
            {
                var devices = deviceResults.Select(item => item.Object as Device);

                foreach (var device in devices)
                {
                    var basicMlfbAccessor = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "BasicMlfb");

                    if (basicMlfbAccessor.IsNull)
                    {
                        // A missing BasicMlfb aborts the run with an exception, so devices later
                        // in the list are not checked.
                        throw new RuleException(this, "baseMlfb is null");
                    }

                    // Only the first module returned is treated as the IPC and compared.
                    var ipc = DeviceHelper.GetModules(solutionGraph, device, false).FirstOrDefault();

                    if (null == ipc)
                    {
                        // A device without a module is skipped; the remaining devices are still
                        // checked and MarkAsDone is reached for this run.
                        continue;
                    }

                    // The string comparison is exact and case-sensitive. Equal values leave the
                    // module untouched, and an MlfbChanged flag that is already set is never
                    // cleared here.
                    if (basicMlfbAccessor.AsString(default(CultureInfo), false) != ipc.Mlfb)
                    {
                        ipc.SetProperty("MlfbChanged", bool.TrueString, true);
                    }
                }
            }

            //Rule als erfüllt markieren
            this.MarkAsDone<ArticleMlfbChangedAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.Ipc.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
