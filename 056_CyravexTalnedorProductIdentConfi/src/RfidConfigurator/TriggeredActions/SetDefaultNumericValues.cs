/*
 * Keeps each count option in step with its article-number option for transponders, readers,
 * handheld readers and communication modules. Each article/count pair is passed to
 * UpdateCountOption from the base class. The antenna count has no article option, so it only
 * receives a default of 1 when it is unset. Execute applies these steps in a fixed sequence, and
 * the method reads only from the model it is given.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using Common;
    using Common.TriggeredActions;
    using Core;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Helper;
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class SetDefaultNumericValues : SetDefaultNumericValuesBase
    {
        public SetDefaultNumericValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, Business.SelectionTool.Model.ISolutionGraph solutionGraph, Business.SelectionTool.Model.Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// No antenna option appears among these names; the antenna default is applied only as a
        /// side step of this action.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationModuleMlfb";
                yield return "HandheldReaderMlfb";
                yield return "ReaderMlfb";
                yield return "TransponderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var transponderOption = RfidStructureHelper.GetTransponderMlfbOption(model);
            var transponderCountOption = RfidStructureHelper.GetTransponderCountOption(model);
            // The transponder, reader and handheld reader pairs come from RfidStructureHelper,
            // while the communication module pair below comes from CommonStructureHelper.
            UpdateCountOption(transponderOption, transponderCountOption);

            var readerOption = RfidStructureHelper.GetReaderMlfbOption(model);
            var readerCountOption = RfidStructureHelper.GetReaderCountOption(model);
            UpdateCountOption(readerOption, readerCountOption);

            var handheldReaderOption = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
            var handheldReaderCountOption = RfidStructureHelper.GetHandheldReaderCountOption(model);
            UpdateCountOption(handheldReaderOption, handheldReaderCountOption);

            var antennaCountOption = RfidStructureHelper.GetAntennaCountOption(model);
            // A value that is already set is kept, including zero; only an unset antenna count
            // becomes 1.
            if (!antennaCountOption.HasValue)
            {
                antennaCountOption.Value = 1;
            }

            var communicationModuleOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            var communicationModuleCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);
            // The communication module pair goes through the same UpdateCountOption call as the
            // RFID pairs.
            UpdateCountOption(communicationModuleOption, communicationModuleCountOption);
        }
    }
}
