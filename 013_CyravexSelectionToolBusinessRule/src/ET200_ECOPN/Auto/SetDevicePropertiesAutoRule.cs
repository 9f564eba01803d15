/*
 * When selects ET200_ECOPN devices, and OnDeviceSelected records every one of them without any
 * check. Then applies RuleHelper.SetDefaultDeviceProperties, with the ProductService, to each
 * device. Unlike the rack rules, it does not replace the device subgraph afterwards.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto
{
    /// <summary>
    /// Sets the default device properties of ET200_ECOPN devices (see
    /// <see cref="RuleHelper.SetDefaultDeviceProperties"/>).
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_ECOPN" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // There is no check here, so a graph without a device reaches Then, which raises a
            // RuleException for it.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }

                RuleHelper.SetDefaultDeviceProperties(ProductService, device);
            }

            // This is inserted after every device has been handled, and an exception above stops
            // it from being inserted.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}
