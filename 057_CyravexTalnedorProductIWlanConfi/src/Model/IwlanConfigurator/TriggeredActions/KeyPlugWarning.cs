/*
 * Shows or hides the key plug warning after a device, count or antenna changes. The warning is on
 * when some radio interface has more than one distinct antenna selected and the device list has no
 * accessory 6GK5907-8PA00; otherwise it is off and hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
    internal class KeyPlugWarning : IwlanTriggeredActionBase
    {
		public KeyPlugWarning(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Mlfb";
                yield return "Count";
                yield return "Antenna";
            }
        }
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var devicePage = IwlanStructureHelper.GetDevicePage(model);
            var deviceList = IwlanStructureHelper.GetDeviceComposition(model, devicePage);

            // Groups the selected antennas by the interface element they belong to, then counts
            // distinct antenna values within each group. For example, an interface with antennas
            // "X","X" gives 1 and does not count, while "X","Y" gives 2 and sets the flag.
            var hasMultipleRadioInterface = model.Nodes.Where(node => node.Name == "Antenna").Cast<UserSelectionConfiguratorOptionalString>().ToList()
                .Where(antennaOption => antennaOption.HasValue).ToList()
                .Select(antennaOption => new KeyValuePair<string, UserSelectionConfiguratorListElement>(antennaOption.Value, IwlanStructureHelper.GetInterfaceElementForAntennaOption(model, antennaOption)))
                .GroupBy(antennaStruct => antennaStruct.Value)
                .Any(interfaceElementGroup => interfaceElementGroup.GroupBy(group => group.Key).Count() > 1);
            // Item1 of each accessory tuple is compared with the article number; a single match is
            // enough to suppress the warning.
            var hasAdditionalAccessoryDevice = IwlanStructureHelper.GetAccessories(model, deviceList).Any(accessory => accessory.Item1 == "6GK5907-8PA00");

            var keyPlugWarningActive = hasMultipleRadioInterface && !hasAdditionalAccessoryDevice;

            var keyPlugWarningOption = IwlanStructureHelper.GetKeyPlugWarningOption(model);
            // The value and the visibility are set from the same flag, so a hidden warning is
            // always false.
            keyPlugWarningOption.Value = keyPlugWarningActive;
            keyPlugWarningOption.Visible = keyPlugWarningActive;
        }
    }
}
