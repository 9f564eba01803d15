/*
 * Recomputes the allowed cable lengths for antenna cables after an antenna, cabinet bushing or
 * outside-placement option changes. Execute splits the changed options into an access-point path
 * and a client path and finds the affected antenna compositions. Each composition that has both an
 * antenna article and a device article chosen goes to SetCableLengths. That method looks up both
 * articles' connection types and the conformal-coating flag and stores them in instance fields. It
 * then calls SetAvailableCableLength for every visible cable-length option, which reads those
 * fields to pick one of four length lists, so the fields must be written first.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    internal class ChangeCableLengths : IwlanTriggeredActionBase
    {
        private string _antennaConnectionType;
        private string _deviceConnectionType;
        private bool _needConformalCoating;

        public ChangeCableLengths(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Option names listed as triggers for this action.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
            }
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materializes the sequence once so the two classification checks and the antenna
            // lookups below do not enumerate a lazy source repeatedly.
            IList<UserSelectionConfiguratorBusinessObject> changedOptionList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            // The access-point and client branches are independent, so a change set that touches
            // both runs both.
            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedOptionList))
            {
                IEnumerable<UserSelectionConfiguratorListElement> accessPointAntennaComposition = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, changedOptionList, true);

                foreach (UserSelectionConfiguratorListElement antennaComposition in accessPointAntennaComposition)
                {
                    // Each antenna composition is checked against its own antenna article.
                    UserSelectionConfiguratorOptionalString antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaComposition);
                    // The device option is the same for every composition in this loop and is used
                    // only when both it and the antenna option have a value.
                    UserSelectionConfiguratorOptionalString deviceOption = IwlanStructureHelper.GetAccessPointOption(model);
                    if (null != antennaComposition && null != antennaOption && antennaOption.HasValue && null != deviceOption && deviceOption.HasValue)
                    {
                        SetCableLengths(model, antennaComposition, antennaOption, deviceOption);
                    }
                }
            }

            if (IwlanStructureHelper.AnyOptionIsClient(changedOptionList))
            {
                // Passing false selects client antenna compositions instead of access-point ones.
                IEnumerable<UserSelectionConfiguratorListElement> clientAntennaComposition = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, changedOptionList, false);

                foreach (UserSelectionConfiguratorListElement antennaComposition in clientAntennaComposition)
                {
                    UserSelectionConfiguratorOptionalString antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaComposition);
                    // Client compositions pair their antenna with the client device article rather
                    // than with the access point.
                    UserSelectionConfiguratorOptionalString deviceOption = IwlanStructureHelper.GetClientDeviceOption(model);
                    if (null != antennaComposition && null != antennaOption && antennaOption.HasValue && null != deviceOption && deviceOption.HasValue)
                    {
                        SetCableLengths(model, antennaComposition, antennaOption, deviceOption);
                    }
                }
            }
        }

        private void SetCableLengths(Graph.IGraph model,
            UserSelectionConfiguratorListElement antennaComposition,
            UserSelectionConfiguratorOptionalString antennaOption,
            UserSelectionConfiguratorOptionalString deviceOption)
        {
            // Both articles are queried for the same AntennaConnectionType property, so the device
            // value describes the connector at the device end of the cable.
            string antennaMlfb = antennaOption.Value;
            _antennaConnectionType = ServiceWrapper.ProductService.GetArticlePropertyValue(antennaMlfb, "AntennaConnectionType").AsString();

            string deviceMlfb = deviceOption.Value;
            _deviceConnectionType = ServiceWrapper.ProductService.GetArticlePropertyValue(deviceMlfb, "AntennaConnectionType").AsString();

            UserSelectionConfiguratorOptionalBool needConformalCoating = IwlanStructureHelper.GetNeedConformalCoating(model);
            // A missing or unset coating option counts as false.
            _needConformalCoating = null != needConformalCoating && needConformalCoating.HasValue && needConformalCoating.Value;

            // Collects the six possible cable-length options of this composition; null results are
            // dropped by the filter below.
            List<UserSelectionConfiguratorOptionalString> cableLengths = new List<UserSelectionConfiguratorOptionalString>();
            cableLengths.Add(IwlanStructureHelper.GetClientAntennaCableLengthOption(model, antennaComposition));
            cableLengths.Add(IwlanStructureHelper.GetClientBushingCableLengthOption(model, antennaComposition));
            cableLengths.Add(IwlanStructureHelper.GetClientLpCableLengthOption(model, antennaComposition));
            cableLengths.Add(IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(model, antennaComposition));
            cableLengths.Add(IwlanStructureHelper.GetClientCabinetBushingLpCableLengthOption(model, antennaComposition));
            cableLengths.Add(IwlanStructureHelper.GetClientLpAntennaCableLengthOption(model, antennaComposition));

            // Only visible options get new available values, and hidden ones keep what they had.
            IEnumerable<UserSelectionConfiguratorOptionalString> visibleCableLengths = cableLengths.Where(option => null != option && option.Visible);

            foreach (UserSelectionConfiguratorOptionalString cableLength in visibleCableLengths)
            {
                SetAvailableCableLength(cableLength);
            }
        }

        /// <summary>
        /// Chooses the length list for one cable from the connectors at its two ends, using the
        /// fields written by SetCableLengths.
        /// </summary>
        private void SetAvailableCableLength(UserSelectionConfiguratorOptionalString option)
        {
            IwlanUserSelectionConfiguratorCableOption cableOption = option as IwlanUserSelectionConfiguratorCableOption;
            // Every visible option that reaches this point must be a cable option; otherwise the
            // exception stops processing of the composition's remaining options.
            if (null == cableOption)
            {
                throw new IwlanConfiguratorException("No Cable Option");
            }

            bool predecessorIsDevice = cableOption.PredecessorOptionName == "Device";
            bool successorIsAntenna = cableOption.SuccessorOptionName == "Antenna";

            // An end that is neither the device nor the antenna is treated as an N-Connector. For
            // example, a device end with R-SMA Connector and a bushing as successor gives the pair
            // R-SMA Connector and N-Connector.
            List<string> connectionTypes = new List<string> { predecessorIsDevice ? _deviceConnectionType : "N-Connector", successorIsAntenna ? _antennaConnectionType : "N-Connector" };

            // Checks run in priority order: a QMA connector at either end wins over conformal
            // coating, which wins over R-SMA. In the example above with coating off, the R-SMA
            // branch picks CableLengths; with coating on, CableLengthsRail is used instead.
            if (connectionTypes.Contains("QMA Connector"))
            {
                SetAvailableValuesAndSelectValue(cableOption, IwlanConstantLists.CableLengthOnly01);
            }
            else if (_needConformalCoating)
            {
                SetAvailableValuesAndSelectValue(cableOption, IwlanConstantLists.CableLengthsRail);
            }
            else if (connectionTypes.Contains("R-SMA Connector"))
            {
                SetAvailableValuesAndSelectValue(cableOption, IwlanConstantLists.CableLengths);
            }
            else
            {
                // Reached when neither end is QMA or R-SMA and no coating is needed, for example
                // when both ends are N-Connector.
                SetAvailableValuesAndSelectValue(cableOption, IwlanConstantLists.CableLengthsWithout03);
            }
        }
    }
}
