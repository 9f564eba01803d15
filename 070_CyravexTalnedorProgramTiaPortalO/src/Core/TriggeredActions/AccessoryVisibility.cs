/*
 * Decides which accessory sections, and whether the accessory page itself, are shown when
 * "ImportConfigurator" fires. Only connections whose device type exists in the local solution
 * graph and is not excluded from import by the conflict page are processed. For each of these,
 * every accessory's inspector sets its option's visibility, and the section flag records whether
 * any option is visible. Sections that fail the filter keep their previous value and do not count
 * toward page visibility.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions.AccessoryDisplayInspectors;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    internal class AccessoryVisibility : TriggeredAction
    {
        private readonly ConnectionFactory _factory;

        public AccessoryVisibility(ServiceWrapper serviceWrapper, ConnectionFactory factory) : base(serviceWrapper)
        {
            _factory = factory;
        }

        /// <summary>
        /// Calls the factory on every access; Execute reads it once per run.
        /// </summary>
        private IEnumerable<AccessoryPageConnection> Bindings => _factory.GetConnections();

        public override IEnumerable<string> Triggers
        {
            get { yield return "ImportConfigurator"; }
        }

        /// <summary>
        /// Every option's Visible flag is written before the check, so no accessory is skipped. A
        /// short-circuiting Any over the inspectors would leave later options unchanged.
        /// </summary>
        private bool AnyAccessoryToDisplay(IGraph model, AccessoryPageConnection binding)
        {
            var options = new List<UserSelectionConfiguratorBusinessObject>();
            foreach (var linkingAccessory in binding.Accessories)
            {
                var option = linkingAccessory.Inspector.GetOption(model, linkingAccessory.AccessoryOptionName);
                options.Add(option);
                option.Visible = linkingAccessory.Inspector.ShouldBeDisplayed(binding.DeviceType);
            }

            return options.Any(p => p.Visible);
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Computed once before the loop instead of once per binding.
            var devicesNotToBeImported = ConflictPageHelper.GetDevicesNotToBeImported(model, ServiceWrapper.LocalSolutionGraph, ServiceWrapper.SolutionGraph).ToList();
            var options = new List<UserSelectionConfiguratorOptionalBool>();

            foreach (var binding in Bindings)
                if (!devicesNotToBeImported.Any(p => p.Equals(binding.DeviceType)) &&
                    ServiceWrapper.LocalSolutionGraph.GetDevices().Where(p => p.DeviceTypeId == binding.DeviceType).Any())
                {
                    var option = StructureHelper.GetOptionalBool(model, binding.SectionName);
                    var visible = AnyAccessoryToDisplay(model, binding);
                    option.Value = visible;
                    if (visible) options.Add(option);
                }

            // The list only ever holds flags that were set to true, so the page is shown exactly
            // when at least one processed section has a visible accessory.
            StructureHelper.GetAccessoryPage(model).Visible = options.Any(p => p.Value);
        }
    }
}
