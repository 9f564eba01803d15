using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///     Triggers an error if the sum of the CPs and CPUs exceed the max allowed size.
    /// </summary>
    public class CpMaxLenghtRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>
        /// This is the width limit for the summed CPU and CP modules on one rack.
        /// </summary>
        private static readonly ValueWithUnit MaxTotalWidth = ValueWithUnit.Create(1.0, Unit.Meter);

        public CpMaxLenghtRule()
        {
            RuleType = "Error";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionDevice = GetDevice(deviceGraph);

            foreach (var solutionRack in deviceGraph.GetRacks(solutionDevice))
            {
                // The total starts from a null value in metres and is reset for each rack.
                var totalLenght = ValueWithUnit.CreateNull(Unit.Meter);

                foreach (var slot in deviceGraph.GetSlots(solutionRack))
                {
                    var module = deviceGraph.GetModule(slot);

                    if (null == module)
                    {
                        continue;
                    }

                    // Only modules in the "Cpu" and "Et200SpCp" article groups add to the total. All
                    // other modules are ignored.
                    if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Et200SpCp"))
                    {
                        continue;
                    }

                    var propertyValueById = ProductService.GetPropertyValueById(module.Mlfb, "Width", false);

                    // Example: widths of 0.4 m, 0.4 m and 0.3 m reach 1.1 m at the third module,
                    // which exceeds the 1.0 m limit.
                    totalLenght += propertyValueById;

                    if (!(totalLenght > MaxTotalWidth))
                    {
                        continue;
                    }

                    // The running total never decreases. After the first overflow, every following
                    // CPU or CP module on the same rack is also reported.
                    ConstraintViolations.Add(new RuleConstraintViolation {Object = module, Rule = this});

                    FactLocator.Retract(solutionDevice);
                    FactLocator.Retract(deviceGraph);
                }
            }

            FactLocator.Insert(new RulePassedFact<CpMaxLenghtRule>(), this);
        }
    }
}
