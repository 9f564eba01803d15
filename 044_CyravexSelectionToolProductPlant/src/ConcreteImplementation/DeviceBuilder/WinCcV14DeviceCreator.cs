using System.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    /// <summary>
    /// Class that creates a device for the software structure for Simatic WinCC version V14
    /// </summary>
    class WinCcV14DeviceCreator : DeviceCreator
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="resultCalculator">The <see cref="ResultCalculatorBase"/> that can be used to calculate results.</param>
        /// <param name="compositionToProjectMapping">The <see cref="CompositionToProjectMapping"/> that can be used to determine <see cref="Business.SelectionTool.Model.Project"/>.</param>
        /// <param name="deviceCollector">The <see cref="DeviceCollector"/> that can be used to retrieve the next device tag.</param>
        public WinCcV14DeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector) : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        /// <summary>
        /// Creates the device for Simatic WinCC V14.
        /// </summary>
        /// <param name="worker">An instance of a <see cref="IResultWorker"/>.</param>
        public override void CreateDevices(IResultWorker worker)
        {
            // The group is checked first, so the engineering-system option is read only when WinCC
            // applies.
            if (!HaveToCreateDeviceForSoftwareGroup("WinCc"))
                return;

            var selectEngineeringSystemOption = SoftwareStructureHelper.GetSelectEngineeringSystemOptionWinCc(Model);
            // The option must be visible and also set to true; a hidden option that still holds
            // true creates no device.
            if (!selectEngineeringSystemOption.Visible || !selectEngineeringSystemOption.ValueIsEqualTo(true))
                return;

            // Built only after both checks pass, and ToList evaluates the path values once before
            // they are passed on.
            var graphPathValues = GraphPathValueHelper.CreateGraphPathValuesWinCc(Model).ToList();

            // This is the same project lookup the STEP 7 creator uses.
            var project = GetProjectForControl();
            CreateSoftwareDevice(graphPathValues, "WinCCV14", project);
        }
    }
}
