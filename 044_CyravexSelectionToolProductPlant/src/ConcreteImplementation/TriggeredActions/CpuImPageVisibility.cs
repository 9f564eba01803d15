/*
 * Shows or hides the CPU/IM page based on three device-type choices. It runs again whenever any of
 * those three choices changes, because each one feeds the visibility rule below.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImPageVisibility : TriggeredAction
    {
        #region Konstruktoren

        public CpuImPageVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) {}

        #endregion


        #region Eigenschaften

        /// <summary>
        /// Lists exactly the three option ids that Execute reads, so the page flag follows every
        /// input it depends on.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.ControlDeviceTypeId;
                yield return StructureHelper.PeripheryInsideDeviceTypeId;
                yield return StructureHelper.PeripheryOutsideDeviceTypeId;
            }
        }

        #endregion


        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The direct cast throws InvalidCastException if the page found under that name is not
            // a composition.
            UserSelectionConfiguratorComposition page = (UserSelectionConfiguratorComposition)UserSelectionStructureHelper.GetPage(model, StructureNames.CpuIm.Name);
            bool controlSelected = StructureHelper.HasControlDeviceType(model);
            bool peripheryInsideSelected = StructureHelper.HasPeripheryInsideDeviceType(model);
            string peripheryOutsideSelected = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
            // Only an outside periphery type equal to DeviceTypes.IoSystems.Pro counts here; any
            // other outside type leaves this false.
            bool et200SpSelected = DeviceTypes.IoSystems.Pro == peripheryOutsideSelected;
            // Example: no control, no inside periphery and outside type Pro give false || false ||
            // true, so the page is shown.
            page.Visible = controlSelected || peripheryInsideSelected || et200SpSelected;
        }

        #endregion
    }
}
