/*
 * Reports an error for an ET200_M device with ActiveBackplaneBus "True" when any of its racks has
 * article number 6ES7390-1AB60-0AA0 and a RackLength other than "Auto". Then() also inserts a
 * passed fact for this rule once the base Then() has run.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Et200M;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class ActiveBackplaneBusNotWith160mmRackTypeRule : BaseDeviceRuleEt200M
    {
        public ActiveBackplaneBusNotWith160mmRackTypeRule()
        {
            RuleType = RuleTypes.Error;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            // On completion, records a passed fact for ActiveBackplaneBusNotWith160mmRackTypeRule.
            FactLocator.Insert(new RulePassedFact<ActiveBackplaneBusNotWith160mmRackTypeRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // The as-cast turns a missing or non-string value into null, which is not "True", so
            // those devices are left alone.
            if (device.Properties.GetKeyValue("ActiveBackplaneBus") as string != bool.TrueString)
            {
                return;
            }
            var racks = deviceGraph.GetRacks(device).ToList();
            if (!racks.Any())
            {
                return;
            }

            // A rack with no RackLength value also fails the != "Auto" test, because the as-cast
            // gives null, so it counts when the article number matches. One Any() covers all
            // racks, so a device yields at most one violation.
            if (racks.Any(rack => rack.Mlfb == "6ES7390-1AB60-0AA0" && rack.Properties.GetKeyValue("RackLength") as string != "Auto"))
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this));
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }
    }
}
