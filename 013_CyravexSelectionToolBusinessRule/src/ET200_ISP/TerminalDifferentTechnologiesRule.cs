/*
 * Shows an acknowledgeable info message when one ET200_ISP device mixes screw-contact and
 * spring-contact terminal modules. OnDeviceSelected collects the accessories plugged in the
 * device's modules once. It filters that list twice, once per article group, and records a single
 * violation when both groups are present.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using System.Linq;

    using Cyravex.Rule;
    using Cyravex.Business.SelectionTool.Helper;

    /// <summary>
    ///     If screw terminals and spring terminals are used, an information is displayed to the user.
    /// </summary>
    public class TerminalDifferentTechnologiesRule : BaseDeviceRuleEt200Isp, IAcknowledgebalRule
    {
        #region Constructors

        public TerminalDifferentTechnologiesRule()
        {
            this.RuleType = "Info";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }
            // Fetched once and passed to both filters below, so the module accessories are not
            // gathered twice.
            var accessoriesInModules = DeviceHelper.GetAccessoriesInModules(deviceGraph, device);

            var accessoriesScrewContactsInModules =
                SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(
                    device,
                    new[] { "TerminalModuleScrewContacts" },
                    deviceGraph,
                    this.ProductService,
                    accessoriesInModules);

            var accessoriesSpringContactsInModules =
                SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(
                    device,
                    new[] { "TerminalModuleSpringContacts" },
                    deviceGraph,
                    this.ProductService,
                    accessoriesInModules);

            // Both technologies must be present; a device with only screw or only spring terminals
            // produces no message, and the device is not retracted.
            if (accessoriesScrewContactsInModules.Any()
                && accessoriesSpringContactsInModules.Any())
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
