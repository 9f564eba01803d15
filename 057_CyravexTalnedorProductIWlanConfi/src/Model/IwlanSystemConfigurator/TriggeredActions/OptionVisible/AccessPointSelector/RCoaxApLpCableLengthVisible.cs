/*
 * Picks the cable-length list for the RCoax AP-to-LP cable based on whether the selected device is
 * indoor. It shows that option only when no cabinet bushing is chosen and the RCoax segment is
 * answered as placed outside.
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
    internal class RCoaxApLpCableLengthVisible : IwlanTriggeredActionBase
    {
        public RCoaxApLpCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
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
            UserSelectionConfiguratorOptionalString rcoaxApLpCableLength = model.GetRCoaxApLpCableLengthOption();

            // Only an explicit false from IsDeviceIndoor gives the full CableLengths list; true or
            // null gives CableLengthsWithout03, as in the AP antenna cable-length action.
            bool? isIndoor = IwlanCalculationHelper.IsDeviceIndoor(accessPoint, ServiceWrapper.ProductService);
            string[] cableLengths = (isIndoor != null && isIndoor == false)
                ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;
            // Available values are set regardless of visibility.
            SetAvailableValuesAndSelectValue(rcoaxApLpCableLength, cableLengths);

            // Uses the same bushing test as RCoaxApAntennaCableLengthVisible but requires
            // placed-outside to be true. So for one bushing state and an answered placed-outside,
            // exactly one of the two cable-length options is shown.
            rcoaxApLpCableLength.Visible = ((cabinetBushing.Visible && cabinetBushing.HasValue) == false || cabinetBushing.Value == false)
                && (placedOutside.Visible && placedOutside.HasValue)
                && placedOutside.Value;
        }
    }
}
