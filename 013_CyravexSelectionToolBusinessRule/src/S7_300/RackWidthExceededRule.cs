/*
 * Error rule that checks every rack of an S7_300 device for being filled beyond its width. For
 * each rack it computes the occupied width with CalculationHelper.CalculateRackWidth. It compares
 * that with the rack article's LengthUsable property, or with Width when LengthUsable is null.
 * Every overfull rack adds its own violation, and no facts are retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class RackWidthExceededRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public RackWidthExceededRule()
        {
            RuleType = "Error";
        }

        #endregion
        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // One-based counter used to name racks that have no name of their own; for example,
            // the third rack becomes Rack 3.
            var rackCount = 1;
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                //calculate the Rack Width for each rack
                var calculatedRackWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
                
                //get the max rack width for ucla
                var usableRackWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");

                if(usableRackWidth.IsNull)
                    usableRackWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");

                

                // A rack with neither property has a null limit and is not checked. Otherwise a
                // violation needs the usable width to be strictly below the calculated width.
                if (!usableRackWidth.IsNull && usableRackWidth < calculatedRackWidth)
                {
                    var rackName = "Rack " + rackCount;
                    if (!string.IsNullOrEmpty(rack.Name))
                        rackName = rack.Name;

                    // The involved objects are, in order, the rack name, the rack's Width, the
                    // limit actually applied and the calculated width.
                    var currentWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");


                    ConstraintViolations.Add(new RuleConstraintViolation
                    {


                        InvolvedObjects = new object[] { rackName, currentWidth, usableRackWidth, calculatedRackWidth },
                        Object = device,
                        Rule = this
                    });

                }

                // The counter advances for every rack, flagged or not, so generated names follow
                // enumeration order.
                rackCount++;
            }
        }


        public override bool When()
        {
           if (!base.When())
                return false;

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId); 
        }
        #endregion


    }
}
