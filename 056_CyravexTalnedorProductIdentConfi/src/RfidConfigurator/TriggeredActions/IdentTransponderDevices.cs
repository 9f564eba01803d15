/*
 * Offers the ids of the IdentTransponder devices in the solution graph as the choices of the ident
 * transponder device option. It then selects the transponder connected to the current device, or
 * clears the option. It runs on the properties-initialization triggers and again when the reader
 * MLFB changes, so the choices and the selection are rebuilt from the graph on each run.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Collections;

    using Helper;
    using Common.TriggeredActions;
    using Business.SelectionTool.Model;
    using Core;
    using Graph;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Triggered action to set the "IdentTransponderDevices"-Field
    /// => the available values are the ids of the devices of type "IdentTransponder" in the solution graph
    /// => if the connected transponder device is one of the available values then it is set as the selected value,
    ///     otherwise the value is cleared
    /// </summary>
    internal class IdentTransponderDevices : CommonSystemTriggeredAction
    {
        /// <summary>
        /// The graph that Execute searches for transponder devices; it is the same instance that is
        /// handed to the base constructor.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;
        public IdentTransponderDevices(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph,
            Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
            _solutionGraph = solutionGraph;
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                // The properties-initialization triggers come first, and the reader MLFB trigger
                // is appended so that a reader change also rebuilds the list.
                foreach (string trigger in RfidConfiguratorTriggeredActionNames.InitializeProperties.Yield())
                {
                    yield return trigger;
                }

                yield return AccessoryInitialization.ReaderMlfbIdentifier;
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identTransponderDevicesOption = RfidStructureHelper.GetIdentTransponderDeviceOption(model);
            // A deferred query that matches the device type id exactly and yields device ids.
            IEnumerable<string> identTransponderDevices = _solutionGraph.GetIdentifiables<Device>()
                                                                        .Where(device => device.DeviceTypeId == "IdentTransponder").Select(device => device.Id);


            SetAvailableValuesAndTrySelectValue(identTransponderDevicesOption, identTransponderDevices);
            string identTransponderDevice = GetConnectedDeviceId("IdentTransponder");
            // A connected transponder counts only if it is one of the offered ids. For example,
            // with T1 and T2 in the graph and T3 connected, the option is cleared rather than
            // keeping its earlier value.
            if (string.IsNullOrEmpty(identTransponderDevice) || !identTransponderDevicesOption.AvailableValues.Contains(identTransponderDevice))
            {
                identTransponderDevicesOption.ClearValue();
            }
            else
            {
                if (identTransponderDevicesOption.AvailableValues.Contains(identTransponderDevice))
                    identTransponderDevicesOption.Value = identTransponderDevice;                
            }
        }   
    }

}
