namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Collections;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

    using Helper;
    using Graph;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Triggered action executed when the properties page is initialized
    /// => the transponder sizes are set as available values for the transponder size
    /// => the transponder temperatures are set as available values for the transponder temperature
    /// => the reader systems are set as available values for the reader system
    /// => the largest max read distance of the transponder reader tuples is set as the maximum value for the read distance
    /// => the largest transponder memory of the transponder reader tuples is set as the maximum value for the transponder memory
    /// => all these options, the transponder Ex-Zone option and the Multitag mode option are set to be invisible
    /// => if the current device is of type RfidSystems or IdentPlantConfiguration
    ///     then read distance, Multitag mode, Ex-Zone and system are visible again
    /// => if the current device is of type IdentTransponder or IdentPlantConfiguration
    ///     then Ex-Zone, read distance, system, memory, size and temperature are visible again
    /// => if the current device is of type HandheldSystems or IdentPlantConfiguration
    ///     then the system is visible again
    /// </summary>
    internal class InitializePropertiesPage : IdentTriggeredActionBase
    {
        /// <inheritdoc />
        public override IEnumerable<string> Triggers { get; } = RfidConfiguratorTriggeredActionNames.InitializeProperties.Yield();

        public InitializePropertiesPage(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var transponderSizeOption = RfidStructureHelper.GetTransponderSizeOption(model);
            // Available values are set on each initialization; a previous selection is kept only
            // if it is still among them.
            SetAvailableValuesAndTrySelectValue(transponderSizeOption, RfidConstantLists.TransponderSizes);

            var transponderTemperatureOption = RfidStructureHelper.GetTransponderTemperatureOption(model);
            SetAvailableValuesAndTrySelectValue(transponderTemperatureOption, RfidConstantLists.TransponderTemperatures);

            var systemOption = RfidStructureHelper.GetSystemOption(model);
            SetAvailableValuesAndTrySelectValue(systemOption, RfidConstantLists.ReaderSystems);

            // The same option as readDistanceOption below, fetched twice.
            var decreasedReadDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);
            // The limit is the largest maximum read distance over all tuples, independent of the
            // current selection; Max throws if the service returns no tuples.
            decreasedReadDistanceOption.MaxValue = ServiceWrapper.GetTransponderReaderTuples().Max(tuple => tuple.MaxReadDistance);

            var transponderMemoryOption = RfidStructureHelper.GetTransponderMemoryOption(model);
            // Memory is read per tuple's transponder, so the same transponder is looked up once
            // for each tuple it appears in.
            transponderMemoryOption.MaxValue = ServiceWrapper.GetTransponderReaderTuples().Max(GetMemory);

            var transponderExZoneOption = RfidStructureHelper.GetTransponderExZoneOption(model);
            var multitagModeOption = RfidStructureHelper.GetMultitagModeOption(model);
            var readDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);
            // Everything is hidden first; the device-type checks below only switch fields on, so
            // the blocks combine rather than override each other.
            transponderExZoneOption.Visible = false;
            multitagModeOption.Visible = false;
            readDistanceOption.Visible = false;            
            systemOption.Visible = false ;
            transponderMemoryOption.Visible = false;
            transponderSizeOption.Visible = false;
            transponderTemperatureOption.Visible = false;

            // With no current device, all these fields stay hidden.
            if (null == ServiceWrapper.CurrentDevice)
            {
                return;
            }
            
            // IdentPlantConfiguration appears in all three checks, so for it every field ends up
            // visible.
            bool isReaderConfiguratorDevice = ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.RfidSystems ||
                                              ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.IdentPlantConfiguration;
            bool isTransponderConfiguratorDevice = ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.IdentTransponder ||
                                                   ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.IdentPlantConfiguration;
            bool isHandheldConfiguratorDevice = ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.HandheldSystems ||
                                                ServiceWrapper.CurrentDevice.DeviceTypeId == IdentDeviceTypeIds.IdentPlantConfiguration;
            if (isReaderConfiguratorDevice)
            {
                readDistanceOption.Visible = true;
                multitagModeOption.Visible = true;             
                transponderExZoneOption.Visible = true;
                systemOption.Visible = true;
            }
            if (isTransponderConfiguratorDevice)
            {
                transponderExZoneOption.Visible = true;
                readDistanceOption.Visible = true;                
                systemOption.Visible = true;
                transponderMemoryOption.Visible = true;
                transponderSizeOption.Visible = true;
                transponderTemperatureOption.Visible = true;
            }
            if (isHandheldConfiguratorDevice)
            {
                systemOption.Visible = true;
            }
        }

        private int GetMemory(TransponderReaderTuple tuple)
        {
            return ServiceWrapper.GetIntPropertyValue(tuple.TransponderMlfb, PropertyIds.TransponderMemory);
        }
    }

}
