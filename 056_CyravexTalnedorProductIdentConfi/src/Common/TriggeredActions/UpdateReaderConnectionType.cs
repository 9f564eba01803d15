/*
 * Keeps the connection type and communication device choices in line with the reader communication
 * type in RFID systems. Other system types and an empty communication type leave the model
 * unchanged. The value Other forces the connection type to Other and clears the communication
 * device. The value communication module clears the connection type, and any other value changes
 * nothing.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

    internal class UpdateReaderConnectionType : CommonSystemTriggeredAction
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                // A change to either option re-runs Execute. A reader article number change
                // re-applies the same rule to the current communication type.
                yield return "ReaderCommunicationType";
                yield return "ReaderMlfb";
            }
        }

        public UpdateReaderConnectionType(
            ServiceWrapper serviceWrapper,
            IModelInitializer modelInitializer,
            ISolutionGraph solutionGraph,
            Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            if (IdentSystemType != IdentSystemType.RfidSystems)
            {
                return;
            }

            var communicationTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(model);

            if (!communicationTypeOption.HasValue)
            {
                return;
            }

            var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            var communicationDeviceMlfbOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);

            if (communicationTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other"))
            {
                connectionTypeOption.Value = "RfidConfigurator.CommunicationPage.ConnectionType.Other";
                // With connection type Other, the device choice is cleared, and returning skips
                // the communication module check.
                communicationDeviceMlfbOption.ClearValue();
                return;
            }

            if (communicationTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ReaderCommunicationType.CommunicationModule"))
            {
                // Only the connection type is cleared, so the user picks it again; the
                // communication device choice is kept.
                connectionTypeOption.ClearValue();
            }
        }
    }
}
