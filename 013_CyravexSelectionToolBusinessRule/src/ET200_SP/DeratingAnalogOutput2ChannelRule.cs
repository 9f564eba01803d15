/*
 * Reports an informational, acknowledgeable violation when an ET200_SP device runs hotter than its
 * installation position allows and carries analog output modules in the two-channel derating
 * group. The device's TemperatureMax and InstallationPosition properties pick the temperature
 * limit. The matching modules are attached to the violation as involved objects, so they are
 * reported together with the device.
 */
using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class DeratingAnalogOutput2ChannelRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        public DeratingAnalogOutput2ChannelRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                throw new RuleException(this, "device is null");
            }

            // An absent or empty temperature ends the check silently, while a value that is set
            // but not numeric makes int.Parse below throw a FormatException.
            var currentTemperature = device.Properties.GetKeyValue("TemperatureMax") as string;

            if (string.IsNullOrEmpty(currentTemperature))
            {
                return;
            }

            var currentTemperatureInt = int.Parse(currentTemperature);

            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;
            // True when the position is anything other than "vertical", including missing.
            var isNotVerticalInstallation = installationPosition != "vertical";

            // && binds tighter than ||, so the rule stops at 50 or below for non-vertical mounting
            // and at 40 or below for vertical; e.g. vertical at 45 goes on, horizontal at 45
            // stops.
            if (isNotVerticalInstallation && currentTemperatureInt <= 50 || !isNotVerticalInstallation && currentTemperatureInt <= 40)
            {
                return;
            }

            // take over the picked modules
            var modules = deviceGraph.GetModules(device, false)
                .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "AnalogOutput"))
                .Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "Derating2Channel")).ToList();

            if (!modules.Any())
            {
                return;
            }

            var constraint = new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = modules.OfType<object>().ToArray()
            };

            ConstraintViolations.Add(constraint);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
