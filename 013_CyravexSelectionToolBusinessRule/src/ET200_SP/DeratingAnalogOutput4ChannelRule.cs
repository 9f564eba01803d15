/*
 * Raises an info notice listing the analog output modules of an ET200_SP device that belong to the
 * Derating4Channel group. It fires when the device's maximum temperature is above the limit for
 * its installation position. The limit is 30 for non-vertical and 20 for vertical mounting, and
 * all affected modules go into one violation.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class DeratingAnalogOutput4ChannelRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        #region Public Interface

        public DeratingAnalogOutput4ChannelRule()
        {
            RuleType = "Info";
        }

        #endregion //*Public Interface

        #region Override BaseDeviceRule

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Get the Device
            Device device = GetDevice(deviceGraph);
            if (null == device)
                throw new RuleException(this, "device is null");

            string temperature = device.Properties.GetKeyValue("TemperatureMax") as string;
            // A missing or empty TemperatureMax means no check; a non-numeric value makes
            // int.Parse throw.
            if (string.IsNullOrEmpty(temperature))
                return;

            int temperatureValue = int.Parse(temperature);

            // The flag is true for every position other than "vertical", including a missing one.
            bool isNotVertical = device.Properties.GetKeyValue("InstallationPosition") as string != "vertical";
            // For example, 25 with a horizontal position returns here, while 25 with a vertical
            // position exceeds the 20 limit and goes on to check modules.
            if (isNotVertical && temperatureValue <=30)
                return;
            if (!isNotVertical && temperatureValue <= 20)
                return;

            // Retrieve different modules
            IEnumerable<Module> modules = deviceGraph.GetModules(device, false).Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "AnalogOutput"));
    
            // Retrieve different modules with affected problem
            IEnumerable<Module> analogOutputModules = modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "Derating4Channel"));
            
            // Materialises the two chained filters once, so the group lookups run a single time
            // and the list can be stored in the violation.
            List<Module> affectedModules = analogOutputModules.ToList();
            if (!affectedModules.Any())
                return;

            // One violation per device, with the device as object and every affected module as
            // involved objects.
            RuleConstraintViolation constraint = new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = affectedModules.OfType<object>().ToArray()
            };

            // Add constraint
            ConstraintViolations.Add(constraint);
        }

        #endregion //*Override BaseDeviceRule

        #region Override IRule

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion //*Override IRule
    }
}
