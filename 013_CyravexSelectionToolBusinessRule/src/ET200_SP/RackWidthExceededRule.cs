/*
 * Holds two ET200_SP rules. RackWidthExceededRule compares, for each rack of the device, the
 * usable length (or else the width) of the rack article with the module width limit from the
 * calculation service. It raises an error for each rack that is too short.
 * UnpluggedModulesInDeviceRule only narrows its base rule to ET200_SP devices.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// Checks, if the modules are extending the racks width.
    /// </summary>
    public class RackWidthExceededRule : BaseDeviceRuleEt200Sp
    {
        #region Constructor 

        public RackWidthExceededRule()
        {
            RuleType = "Error";
        }

        #endregion //*Constructor

        #region Override IDeviceRule

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            List<Rack> racks = new List<Rack>(DeviceHelper.GetRacks(deviceGraph, device, false));

            // One-based rack counter, used to label racks that have no name.
            int lisIndex = 1;

            foreach (Rack rack in racks)
            {
                // Get maximum available rack width from device
                double maxRackWidth = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).AsDouble();

                // Get actual rack width
                ValueWithUnit actualRackWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");
                if (actualRackWidth.IsNull)
                    actualRackWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                double actualWidth = actualRackWidth.AsDouble();

                // Check if maximum width, calculated from modules, is larger than the actual size of the rack
                if (!actualRackWidth.IsNull && actualWidth < maxRackWidth)
                {
                    // Example: an unnamed first rack with Width 500 and a limit of 520 gives
                    // involved objects "Rack 1", 500 and 520.
                    string involedRack = "Rack " + lisIndex;
                    if (!string.IsNullOrEmpty(rack.Name))
                        involedRack = rack.Name;
                    
                    ConstraintViolations.Add(new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { involedRack, actualWidth, maxRackWidth }
                    }); 
                }

                // Incremented for every rack, including those without a violation, so labels
                // follow list position.
                lisIndex++;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion //* Override IDeviceRule
    }

    /// <summary>
    /// Checks, if the racks are holding unplugged modules.
    /// </summary>
    public class UnpluggedModulesInDeviceRule : Base.BaseUnpluggedModulesInDeviceRule
    {
        #region Constructor 

        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        #endregion //*Constructor

        #region Override Base.BaseUnpluggedModulesInDeviceRule

        /// <summary>
        /// Keeps the base conditions and adds the restriction to ET200_SP devices.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        #endregion //*Override Base.BaseUnpluggedModulesInDeviceRule
    }
}
