/*
 * Picks the cable-length list offered for the RCoax AP antenna cable based on whether the selected
 * device is indoor. It shows that option only when no cabinet bushing is chosen and the RCoax
 * segment is answered as not placed outside.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
    internal class RCoaxApAntennaCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxApAntennaCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "RCoaxCabinetBushing";
                yield return "RCoaxIsPlacedOutside";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString accessPoint = model.GetAccessPointOption();
            UserSelectionConfiguratorOptionalBool cabinetBushing = model.GetRCoaxCabinetBushingOption();
            UserSelectionConfiguratorOptionalBool placedOutside = model.GetRCoaxIsPlacedOutsideOption();
            //output
            UserSelectionConfiguratorOptionalString rcoaxApAntennaCableLength = model.GetRCoaxApAntennaCableLengthOption();

            // IsDeviceIndoor returns a nullable result; only an explicit false selects the full
            // CableLengths list, while true or an unknown device gets CableLengthsWithout03.
            bool? isIndoor = IwlanCalculationHelper.IsDeviceIndoor(accessPoint, ServiceWrapper.ProductService);
            string[] cableLengths = (isIndoor != null && isIndoor == false)
                ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;
            // The value list is updated before visibility is set, so it stays current even while
            // the option is hidden.
            SetAvailableValuesAndSelectValue(rcoaxApAntennaCableLength, cableLengths);
            
            // The bushing part passes when bushing is hidden, unanswered or false; its Value is
            // read only when it is visible and set. Placed-outside must be visible, answered and
            // false.
            rcoaxApAntennaCableLength.Visible = ((cabinetBushing.Visible && cabinetBushing.HasValue) == false || cabinetBushing.Value == false)
                && (placedOutside.Visible && placedOutside.HasValue)
                && placedOutside.Value == false;
        }
    }
}
