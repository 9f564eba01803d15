/*
 * Decides whether the IO-Link port field is shown and which ports it offers for the reader being
 * configured. Execute runs a chain of guards: the system type must be RFID or handheld, a reader
 * must be chosen and belong to the IoLink device type, and a communication module must be chosen.
 * Failing any guard hides and clears the field. Otherwise it takes the module's four ports,
 * removes those used by other devices and offers the rest, numbered from one.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;

    using Helper;
    using Common.TriggeredActions;

    using Business.SelectionTool.Model;
    using Business.SelectionTool.Model.Helper;
    using Core;
    using Graph;
    using Cyravex;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Triggered action to set the "IoLinkPort"-Field
    /// </summary>
    internal class IoLinkPorts : CommonSystemTriggeredAction
    {
        public IoLinkPorts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers =>
            new[]
                {
                    AccessoryInitialization.IdentCommunicationDeviceIdentifier,
                    AccessoryInitialization.ReaderMlfbIdentifier
                };

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var ioLinkPortOption = CommonStructureHelper.GetIoLinkPortOption(model);
            // Every early exit both hides and clears the field, so no earlier port stays selected
            // after the system type, reader or module changes.
            if (IdentSystemType != IdentSystemType.RfidSystems && IdentSystemType != IdentSystemType.HandheldSystems)
            {
                ioLinkPortOption.Visible = false;
                ioLinkPortOption.ClearValue();
                return;
            }

            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            if (!readerMlfbOption.HasValue)
            {
                ioLinkPortOption.Visible = false;
                ioLinkPortOption.ClearValue();
                return;
            }

            if (!ServiceWrapper.ProductService.IsMemberOfDeviceType(readerMlfbOption.Value, "IoLink"))
            {
                ioLinkPortOption.Visible = false;
                ioLinkPortOption.ClearValue();
                return;
            }

            var identDeviceOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);
            if (!identDeviceOption.HasValue)
            {
                ioLinkPortOption.Visible = false;
                ioLinkPortOption.ClearValue();
                return;
            }

            var selectedModule = SolutionGraph.GetIdentifiable<Module>(identDeviceOption.Value);
            // Connections to the current device are skipped so that the port it already occupies
            // stays selectable. Port numbers are read as invariant-culture strings so they match
            // the literals below.
            IEnumerable<string> connectedIoLinkPorts =
                SolutionGraph.GetDirectOutgoingConnections(
                                   selectedModule,
                                   conn => conn.ConnectionType == "IoLinkDevice")
                              .Where(c => (c.Target as Device) != CurrentDevice)
                              .Select(conn => conn.GetProperty(IdentConstants.IoLinkPortNumber))
                              .Where(item => item != null)
                              .Select(p => Convert.ToString(p, CultureInfo.InvariantCulture));

            // Internal port numbers 0–3 become displayed numbers 1–4. For example, other devices
            // on ports 0 and 2 leave 1 and 3, which are offered as 2 and 4. The query is lazy, so
            // it is evaluated once by Any and again when the values are set.
            var availableIoLinkConnectionPorts = new[] { "0", "1", "2", "3" }.Except(connectedIoLinkPorts).Select(port => (Convert.ToInt32(port) + 1).ToString());
            if (!availableIoLinkConnectionPorts.Any())
            {
                ioLinkPortOption.ClearValue();
                ioLinkPortOption.Visible = false;
                return;
            }

            ioLinkPortOption.Visible = true;
            SetAvailableValuesAndSelectValue(ioLinkPortOption, availableIoLinkConnectionPorts);
        }
    }

}
