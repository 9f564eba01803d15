/*
 * Runs on the top-level "IwlanSystemConfigurator" trigger to prepare the client selector. It fills
 * the client placement and cable type choices from constant lists and resets the client count to
 * 1. It then fills the accessory composition's plug, key plug and SFP options and copies the
 * system-wide real-time choice into the accessory. Each selector is filled through the base helper
 * that sets the available values and tries to select one of them.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using static Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.IwlanConstantLists;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.ClientSelector
{
    /// <summary>
    /// Initializes the client selector
    /// </summary>
    internal class InitializeClientSelectorValues : IwlanTriggeredActionBase
    {

        public InitializeClientSelectorValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
            // nothing to do
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IwlanSystemConfigurator";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString clientPlacementOption = model.GetClientPlacementOption();
            // Placement choices come from the client list, but the cable type reuses the access
            // point list, so both roles offer the same cable types.
            SetAvailableValuesAndTrySelectValue(clientPlacementOption, Client.Placement); 
            UserSelectionConfiguratorOptionalString cableType = model.GetClientCableType();
            SetAvailableValuesAndTrySelectValue(cableType, AccessPoint.CableType);

            // Overwrites any earlier count, so each run of this trigger starts the client
            // selection at one device.
            model.GetClientCount().Value = 1;
            SetAccessory(model);
        }

        private void SetAccessory(IGraph model)
        {
            // Every accessory option below is read from this one composition, so they all belong
            // to the same client selection.
            UserSelectionConfiguratorComposition accessoryComposition = model.GetClientSelectionComposition();
            
            // set Selection.SysName.Accessory.KEY
            UserSelectionConfiguratorOptionalString devicePlugKey = model.GetDevicePlugOption(accessoryComposition);
            SetAvailableValuesAndTrySelectValue(devicePlugKey, AccessPoint.DevicePlugList);

            // set Selection.SysName.Accessory.KEY_AP -> Keine sync-AP-Anbindung nötig
            UserSelectionConfiguratorOptionalString keyPlugKey = model.GetKeyPlugOption(accessoryComposition);
            // Uses the client-specific key plug list instead of the access point one.
            SetAvailableValuesAndTrySelectValue(keyPlugKey, AccessPoint.KeyPlugListClient);

            // Set Selection.SysName.Accessory.SFP_PORTS
            UserSelectionConfiguratorOptionalString sfpPortCounts = model.GetSfpPortsCountOption(accessoryComposition);
            // Only one or two SFP ports can be chosen.
            SetAvailableValuesAndTrySelectValue(sfpPortCounts, new List<string> { "1", "2" });

            // set Selection.SysName.Accessory.SFP_PORT_1
            UserSelectionConfiguratorOptionalString sfpPort1 = model.GetSfpPortFirstOption(accessoryComposition);
            // Both SFP port selectors offer the same port list.
            SetAvailableValuesAndTrySelectValue(sfpPort1, AccessPoint.SfpPortsList);

            // set Selection.SysName.Accessory.SFP_PORT_2
            UserSelectionConfiguratorOptionalString sfpPort2 = model.GetSfpPortSecondOption(accessoryComposition);
            SetAvailableValuesAndTrySelectValue(sfpPort2, AccessPoint.SfpPortsList);

            // Set Accessory.IS_RUNET
            UserSelectionConfiguratorOptionalBool isRunnet = model.GetNeedRealTimeOptionDirectSelector(accessoryComposition);
            UserSelectionConfiguratorOptionalBool isRunnetSet = model.GetNeedRealTimeOption();

            // Copies the value only when the system-wide option is set; otherwise the accessory
            // option keeps what it had.
            if (isRunnetSet.HasValue)
            {
                isRunnet.Value = isRunnetSet.Value;
            }
        }
    }
}
