using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Reports an error for a sizer device that lies in a project which is not a sizer project
    /// (one without "SizerDevicesCount", see <see cref="SizerProjectNotExtendibleRule"/>).
    /// </summary>
    public class SizerDevicesOnlyInSizerProjectRule : PureBaseDeviceRule
    {
        public SizerDevicesOnlyInSizerProjectRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var project = null == device ? null : SolutionGraph.GetParent<Project>(device);
            if (null == project || null != project.GetProperty(GraphProperties.Project.SizerDevicesCount))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, project.Name }
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => DeviceTypes.DriveTechnology.SizerDriveSystem == d.DeviceTypeId);
        }
    }
}
