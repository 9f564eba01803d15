/*
 * Keeps the reader communication type option in line with the reader article and the connection
 * types currently available, for RFID systems only. When a reader article is set, the offered list
 * follows from two checks on the connection type option's available values. With no reader article
 * the option is emptied and its value cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal class ReaderCommunicationType : CommonSystemTriggeredAction
    {
        public ReaderCommunicationType(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationPage";
                yield return "ReaderMlfb";
            }
        }

        public override void Execute(Cyravex.Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Other ident system types leave the reader communication type option untouched.
            if (IdentSystemType != IdentSystemType.RfidSystems)
            {
                return;
            }

            var readerCommunicationTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(model);
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            if (readerMlfbOption.HasValue)
            {
                var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
                // True when the Other entry is among the connection type's available values.
                var noOtherSelectableForConnectionType = connectionTypeOption.AvailableValues.Any(item => item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.Other"));
                // True when either the non IO-Link module or the IO-Link master connection type is
                // still among the available values.
                var maxCommModulesExceeded = connectionTypeOption.AvailableValues.Any(item => item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule") || item.Equals("RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster"));
                // Four outcomes: both flags true gives the full communication type list; only this
                // flag gives just the communication module entry; only the Other flag gives just
                // the Other entry; neither gives an empty list.
                if (maxCommModulesExceeded)
                {
                    SetAvailableValuesAndSelectValue(readerCommunicationTypeOption,
                        noOtherSelectableForConnectionType
                            ? CommonConstantLists.CommunicationTypes
                            : Enumerable.Repeat("RfidConfigurator.CommunicationPage.ReaderCommunicationType.CommunicationModule", 1));
                }
                else
                {
                    SetAvailableValuesAndSelectValue(readerCommunicationTypeOption,
                        noOtherSelectableForConnectionType
                            ? Enumerable.Repeat("RfidConfigurator.CommunicationPage.ReaderCommunicationType.Other", 1)
                            : Enumerable.Empty<string>());
                }
            }
            else
            {
                // Without a reader article, both the selected value and the available values are
                // reset.
                readerCommunicationTypeOption.ClearValue();
                SetAvailableValuesAndSelectValue(readerCommunicationTypeOption, Enumerable.Empty<string>());
            }
        }
    }
}
