/*
 * Keeps the cables on a SimocodeProV or SimocodeProS device's measuring module in line with
 * whether an initialization module is selected. OnDeviceSelected queues each device that the When
 * filter lets through. Then, working on the global solution graph, either adds a 3UF7932-0AA00-0
 * cable when too few are present or removes surplus cables. The current measuring configuration
 * type decides which module is used and how many cables it should carry. Changed devices are
 * written back with RuleHelper.ReplaceDeviceSubGraph, and a RulePassedFact is inserted at the end.
 */
namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls.Auto
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Specific.IndustrialControls;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;

    /// <summary>
    ///     Removes unnecessary cables.
    /// </summary>
    public class RemoveCablesAutoRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoveCablesAutoRule" /> class.
        /// </summary>
        public RemoveCablesAutoRule()
            : base()
        {
            RuleType = "Auto";
        }

        /// <summary>
        ///     Called when a device was selected.
        /// </summary>
        /// <param name="deviceGraph">A <see cref="SolutionGraph" /> just containing the selected device.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // No check is made here: every device that reaches this point is queued, and Then
            // decides whether anything changes.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        ///     If rule must be applied, calls the functions necessary to alter the solution
        /// </summary>
        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Without a global graph the rule has nothing to work on, so a RuleException is thrown
            // before any device is touched.
            if (solutionGraph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = this.GetDevice(deviceGraph);

                // Without an initialization module, cables are added. With one, cables on the
                // measuring module are removed: all of them for None and UI, and all but the first
                // for UIE.
                var deviceHasInitializationModule = this.HasInitializationModuleSelected(device, solutionGraph);

                if (!deviceHasInitializationModule)
                {
                    // If there is no cable, add one
                    if (!AddCablesIfNecessary(device, solutionGraph))
                    {
                        // A device that needed no cable is not replaced in the graph.
                        continue;
                    }
                }
                else
                {
                    // If there are to many cables, remove them.
                    var accessoriesToRemove = this.GetCablesToRemove(device, solutionGraph).ToList();

                    if (!accessoriesToRemove.Any())
                    {
                        continue;
                    }

                    // ToList has already materialized the lazy query over the module's
                    // accessories, so it is not re-run while Remove changes the graph.
                    solutionGraph.Remove(accessoriesToRemove);
                }

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<RemoveCablesAutoRule>(), this);
        }

        private bool AddCablesIfNecessary(Device device, ISolutionGraph solutionGraph)
        {
            // None uses the current measuring module, while UI and UIE use the current/voltage
            // measuring module; First throws InvalidOperationException if the device has no such
            // module, and at most one cable is added per call.
            var measuringType = this.GetCurrentMeasuringType(device, solutionGraph);

            if (measuringType == CurrentMeasuringConfigurationType.None)
            {
                var currentModule = this.GetCurrentMeasuringModules(device, solutionGraph).First();
                if (!this.GetAllCables(currentModule, solutionGraph).Any())
                {
                    AddCable(currentModule, solutionGraph);
                    return true;
                }
            }

            if (measuringType == CurrentMeasuringConfigurationType.UI)
            {
                var currentModule = this.GetCurrentVoltageMeasuringModules(device, solutionGraph).First();
                if (!this.GetAllCables(currentModule, solutionGraph).Any())
                {
                    AddCable(currentModule, solutionGraph);
                    return true;
                }
            }

            if (measuringType == CurrentMeasuringConfigurationType.UIE)
            {
                var currentModule = this.GetCurrentVoltageMeasuringModules(device, solutionGraph).First();
                // UIE expects two cables. Skip(1).Any() is false for zero or one cable, so a
                // module with one cable gets its second, while a module with none gets only one
                // cable in this pass.
                if (!this.GetAllCables(currentModule, solutionGraph).Skip(1).Any())
                {
                    AddCable(currentModule, solutionGraph);
                    return true;
                }
            }

            // Other measuring types, or a module that already has enough cables, add nothing and
            // return false.
            return false;
        }

        private static void AddCable(Module module, ISolutionGraph solutionGraph)
        {
            // The cable is flagged IsOrder and attached to the module as an accessory.
            var cable = SolutionFactory.CreateAccessory("3UF7932-0AA00-0");
            cable.IsOrder = true;
            ArticleHelper.AddAccessory(solutionGraph, module, cable);
        }

        private IEnumerable<Accessory> GetCablesToRemove(Device device, ISolutionGraph solutionGraph)
        {
            var measuringType = this.GetCurrentMeasuringType(device, solutionGraph);

            if (measuringType == CurrentMeasuringConfigurationType.None)
            {
                var currentModule = this.GetCurrentMeasuringModules(device, solutionGraph).First();
                return GetAllCables(currentModule, solutionGraph);
            }

            if (measuringType == CurrentMeasuringConfigurationType.UI)
            {
                var currentModule = this.GetCurrentVoltageMeasuringModules(device, solutionGraph).First();
                return GetAllCables(currentModule, solutionGraph);
            }

            if (measuringType == CurrentMeasuringConfigurationType.UIE)
            {
                var currentModule = this.GetCurrentVoltageMeasuringModules(device, solutionGraph).First();
                // The first cable of a UIE module is kept, and every further one is returned for
                // removal.
                return GetAllCables(currentModule, solutionGraph).Skip(1);
            }

            // Other measuring types remove nothing.
            return new List<Accessory>();
        }

        private IEnumerable<Accessory> GetAllCables(Module module, ISolutionGraph solutionGraph)
        {
            // Cables are the module's accessories that ProductService places in article group
            // Cable; the Where runs lazily, each time the result is enumerated.
            return solutionGraph
                .GetAccessories(module)
                .Where(accessory => this.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Cable"));
        }

        /// <summary>
        ///     Indicates if this eAutoRule must be applied
        /// </summary>
        /// <returns>Whether or not the eRule must be applied</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(
                d => d.DeviceTypeId == "SimocodeProV" || d.DeviceTypeId == "SimocodeProS");
        }
    }
}
