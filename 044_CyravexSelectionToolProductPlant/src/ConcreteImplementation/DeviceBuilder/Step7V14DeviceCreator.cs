using System.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    /// <summary>
    /// Class that creates devices for the software structure for STEP 7.
    /// </summary>
    class Step7V14DeviceCreator : DeviceCreator
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="resultCalculator">The <see cref="ResultCalculatorBase"/> that can be used to calculate results.</param>
        /// <param name="compositionToProjectMapping">The <see cref="CompositionToProjectMapping"/> that can be used to determine <see cref="Business.SelectionTool.Model.Project"/>.</param>
        /// <param name="deviceCollector">The <see cref="DeviceCollector"/> that can be used to retrieve the next device tag.</param>
        public Step7V14DeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector) : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        /// <summary>
        /// Creates the devices to configure STEP 7.
        /// </summary>
        /// <param name="worker">An instance of a <see cref="IResultWorker"/>.</param>
        public override void CreateDevices(IResultWorker worker)
        {
            bool createSTEP7DeviceUsingSoftwareGroup = HaveToCreateDeviceForSoftwareGroup("Step7");
            bool createSTEP7SafetyDeviceUsingSoftwareGroup = HaveToCreateDeviceForSoftwareGroup("Step7Safety");

            // Either group is enough, and when both apply only one device is created below, not
            // one per group.
            if (!createSTEP7DeviceUsingSoftwareGroup && !createSTEP7SafetyDeviceUsingSoftwareGroup)
                return;

            // Path values are built only once a group applies, and ToList evaluates them a single
            // time before they are passed on.
            var graphPathValues = GraphPathValueHelper.CreateGraphPathValuesStep7(Model).ToList();
            var project = GetProjectForControl();

            // This one "STEP7V14" device covers both the standard and the safety group.
            CreateSoftwareDevice(graphPathValues, "STEP7V14", project);
        }
    }
}
