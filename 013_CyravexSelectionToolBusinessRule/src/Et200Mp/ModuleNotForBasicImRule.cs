namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Business.SelectionTool.Specific.IoSystems.Mp;
    using Cyravex.Rule;
    using Cyravex.ServiceLocation;

    /// <summary>
    /// Module Not For Basic Interface Module
    /// </summary>
    public class ModuleNotForBasicImRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleNotForBasicImRule"/> class.
        /// </summary>
        public ModuleNotForBasicImRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Checks if interface module is a basic interface module
        /// </summary>
        /// <param name="modules">The modules</param>
        /// <returns>Interface module is basic module.</returns>
        private bool CheckInterfaceModule(IEnumerable<Module> modules)
        {
            // True as soon as any rack module is a basic interface module; an empty list yields
            // false and the rule stays silent.
            return modules.Any(mod => Helper.IsBasicInterfaceModule(this.ProductService, mod.Mlfb));
        }

        /// <summary>
        /// Checks if unsupported modules are plugged in
        /// </summary>
        /// <param name="modules">The modules.</param>
        /// <returns>unsupported module are plugged in.</returns>
        private bool CheckUnSupportedModules(IEnumerable<Module> modules)
        {
            return modules.Any(mod => Helper.IsArticleNotSupportedByBasicIm(this.ProductService, mod));
        }

        /// <summary>
        /// Evaluates the <see cref="Solution" />.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // Only modules plugged into racks are considered; the device is flagged only when both
            // a basic interface module and a module unsupported by it are among them.
            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

            if (!this.CheckInterfaceModule(modules))
            {
                return;
            }

            if (!this.CheckUnSupportedModules(modules))
            {
                return;
            }

            // Retracting the device and its graph after the violation removes them from the fact
            // base, so later rules no longer see this device.
            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
            this.FactLocator.Retract(device);
            this.FactLocator.Retract(deviceGraph);
        }

        /// <summary> 
        /// Executes the rule. 
        /// </summary>
        /// <returns>True, if the rule is executed successfully, otherwise false.</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only devices whose type id is exactly "ET200_MP" are evaluated; the comparison is
            // case sensitive.
            return this.IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
