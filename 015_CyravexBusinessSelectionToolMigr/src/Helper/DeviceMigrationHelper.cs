/*
 * Provides shared helpers for migrating a source device: choosing which devices can be migrated by
 * type id, building the migrated device's name, copying the Failsafe property, writing temperature
 * and installation-position options onto the source device, and plugging migrated articles.
 * AddAccessoriesAndPlugModule picks the S7-1500 or ET200 plug routine from the target device type
 * id. It then hands the slot that routine returns to ArticleMigrationHelper.ConfigureAccessories,
 * together with the accessories read from the source module.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    public abstract class DeviceMigrationHelper
    {
        #region Static Properties

        /// <summary>
        /// Lists the fixed source device type ids that GetMigratableDevices accepts; being an
        /// iterator, it yields the five ids again on every enumeration.
        /// </summary>
        public static IEnumerable<string> PossibleSourceDeviceTypes
        {
            get
            {
                yield return "S7_300";
                yield return "S7_400";
                yield return "ET200_S";
                yield return "ET200_M";
                yield return "ET200_ECO";
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The accessories are read once from the source graph and reused for each new article. A
        /// null slot means plugging failed, so a warning is recorded and accessory configuration is
        /// skipped for that article. In both cases the article is linked to sourceModule through
        /// AddLogging.
        /// </summary>
        public static void AddAccessoriesAndPlugModule(IProductService productService, InfoManager infoManager,
            ILogger logger,
            ISolutionGraph sourceSolutionGraph, ISolutionGraph migratedSolutionGraph, Article sourceModule,
            IEnumerable<Article> newArticles, Rack newRack, Device newDevice, CultureInfo cultureInfo,
            Dictionary<string, MigrationTargetInfo> migrationMappings)
        {
            // module with munliple accessories
            var accessories = ModuleHelper.GetAccessories(sourceSolutionGraph, sourceModule).ToList();

            foreach (var newArticle in newArticles)
            {
                // add module to device
                Slot slot;
                // Any type id other than "S7_1500", including every ET200 type, goes to the ET200
                // plug routine.
                if (newDevice.DeviceTypeId == "S7_1500")
                    slot = S71500MigrationHelper.PlugArticle(productService, migratedSolutionGraph, newRack, newArticle, newDevice, logger,
                        infoManager);
                else
                    slot = Et200MigrationHelper.PlugArticleEt200(productService, migratedSolutionGraph, newRack, newArticle, newDevice,
                        logger, infoManager);

                if (null != slot)
                {
                    ArticleMigrationHelper.ConfigureAccessories(productService, migratedSolutionGraph, newArticle, newDevice, slot,
                        accessories, logger, infoManager, cultureInfo, migrationMappings);
                }
                else
                {
                    infoManager.AddWarning(newDevice, "Migration.NotPluggedDuringMigration", newArticle);
                    logger.Info(string.Format("  --> could not plug {0} ({1})", newArticle.Name, newArticle.Mlfb), new object());
                }

                // add source module as CL to article in order to show a NonElectronical module in BOM
                infoManager.AddLogging(newArticle, sourceModule);
            }
        }

        /// <summary>
        /// The value returned for "Failsafe" is written to the target unchanged, whatever the
        /// source holds.
        /// </summary>
        public static void CopyFailsafePropertyToTarget(Device sourceDevice, Device targetDevice)
        {
            var failsafe = sourceDevice.GetProperty("Failsafe");
            targetDevice.SetProperty("Failsafe", failsafe, true);
        }

        public static string GetDefaultMigratedDeviceName(Device sourceDevice,
            CultureInfo currentCulture,
            IProductService productService)
        {
            // The name is the source name followed by a localized suffix looked up by the id
            // "MigratedDeviceSuffix"; a suffix " (migrated)" would turn "PLC1" into "PLC1
            // (migrated)".
            var migrationSuffix = productService.GetIdText("MigratedDeviceSuffix", currentCulture, false);
            return sourceDevice.Name + migrationSuffix;
        }

        /// <summary>
        /// Returns the supported devices of <paramref name="devices" />
        /// </summary>
        public static IEnumerable<Device> GetMigratableDevices(IEnumerable<Device> devices)
        {
            // The filter is lazy and compares ids with exact, case-sensitive string equality, so a
            // device typed "S7_1500" or "s7_300" is not returned.
            return devices.Where(d => PossibleSourceDeviceTypes.Contains(d.DeviceTypeId));
        }

        /// <summary>
        /// Options are found by id and cast with as, so a missing option or one of another type
        /// becomes null and is skipped. An integer option whose Value is null is also skipped. The
        /// values are written onto the source device, not the migrated one.
        /// </summary>
        public static void SetMinMaxTemperature(Device sourceDevice, IEnumerable<OptionGroup> optionGroups)
        {
            var minTemp =
                optionGroups.GetIdentifiable(Ids.MigrationOption_TemperatureMin) as
                    IntegerOption;
            var maxTemp =
                optionGroups.GetIdentifiable(Ids.MigrationOption_TemperatureMax) as
                    IntegerOption;

            if (null != maxTemp && maxTemp.Value != null)
                sourceDevice.SetProperty("TemperatureMax", maxTemp.Value.ToString(), true);

            if (null != minTemp && minTemp.Value != null)
                sourceDevice.SetProperty("TemperatureMin", minTemp.Value.ToString(), true);

            var orientation =
                optionGroups.GetIdentifiable(Ids.MigrationOption_OrientationChoice) as
                    SingleSelectionListOption;
            if (null != orientation)
            {
                // Any selected option other than the horizontal id results in "vertical".
                if (orientation.SelectedOption.Id == Ids.MigrationOption_Orientation_Horizontal)
                    sourceDevice.SetProperty("InstallationPosition", "horizontal", true);
                else
                    sourceDevice.SetProperty("InstallationPosition", "vertical", true);
            }
        }

        #endregion
    }
}
