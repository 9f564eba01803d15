/*
 * Reports an error for each rack of an ET200_ISP device whose usable length is smaller than the
 * width calculated for the device's modules. OnDeviceSelected compares every rack against the
 * calculated value. It attaches the rack label and both widths to the violation so they can be
 * shown. The device is not retracted, so one device can collect several violations.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    public class RackWidthExceededRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public RackWidthExceededRule()
        {
            this.RuleType = "Error";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = this.GetDevice(deviceGraph);

            // One-based counter used to label unnamed racks by their position in the sequence
            // returned by GetRacks.
            var rackNumber = 1;
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device))
            {
                // Calculated with the same arguments for every rack, so all racks are compared
                // against the same module width.
                var dimensionWidth = this.CalculationService.CalculateValueWithUnit(
                    "Limits.DeviceDimensionModules.Width",
                    device,
                    deviceGraph);

                // "LengthUsable" takes precedence, with "Width" as the fallback. If both are
                // missing, the rack is skipped instead of throwing.
                var widthUsable = this.ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");

                if (widthUsable.IsNull)
                {
                    widthUsable = this.ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                }

                // Example: an unnamed second rack with a usable length of 480 and a calculated
                // width of 520 yields ("Rack 2", 480.0, 520.0). Equal values pass.
                if (!widthUsable.IsNull && widthUsable < dimensionWidth)
                {
                    var rackText = "Rack " + rackNumber;

                    if (!string.IsNullOrEmpty(rack.Name))
                    {
                        rackText = rack.Name;
                    }

                    this.ConstraintViolations.Add(
                        new RuleConstraintViolation
                            {
                                Object = device,
                                Rule = this,
                                InvolvedObjects = new object[]
                                                      {
                                                          rackText,
                                                          widthUsable.AsDouble(),
                                                          dimensionWidth.AsDouble()
                                                      }
                            });
                }

                rackNumber++;
            }
        }

        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
