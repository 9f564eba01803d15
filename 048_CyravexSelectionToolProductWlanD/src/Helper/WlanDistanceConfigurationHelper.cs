/*
 * Computes the radio link budget between two configured participants and builds the filtered
 * article lists the user picks devices and antennas from. Each method is static and reads the
 * current user choices from the graph model through WlanDistanceStructureHelper, and reads catalog
 * and radio tables from IProductService, so the only state kept between calls is the readonly
 * article list and the constants. In the budget path, CalculateEirp gives the sender's radiated
 * power, CalcFreeSpaceLoss adds a negative path loss, and CalcRecievedSignal subtracts the
 * receiver's cable and accessory attenuation and adds its antenna gain. That received level feeds
 * the signal ratio, the transmission reserve and their error statuses. In the catalog path,
 * GetArticles skips top-level categories by selection mode and hands each remaining one to
 * DefineSubCatalogItems, which filters by country, licence, access-point group, PROFINET IPCF
 * rules and frequency band and descends into sub-groups recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Globalization;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper
{
    /// <summary>
    /// Static helper with no instance state; most results fall back to 0, null or Error when a
    /// needed user choice is still unset, instead of throwing.
    /// </summary>
    public static class WlanDistanceConfigurationHelper
    {
        /// <summary>
        /// Article numbers that CheckProfinetAllowsParticipant rejects while the PROFINET IPCF
        /// option is on, in addition to every controller-based article.
        /// </summary>
        private static readonly IEnumerable<string> MlfbsParticipantNotAllowedByProfinet = new List<string>{
                                                                                              "6GK5721-1FC00-0AA0",
                                                                                              "6GK5721-1FC00-0AB0",
                                                                                              "6GK5761-1FC00-0AA0",
                                                                                              "6GK5761-1FC00-0AB0"
                                                                                          };

        #region Constants

        /// <summary>
        /// Speed of light in metres per second; CalcFreeSpaceLoss divides it by the frequency in
        /// hertz to get the wavelength in metres.
        /// </summary>
        private const double LightSpeed = 299.792458E6;
        /// <summary>
        /// Device type id used to fetch the device family and every catalog level in GetArticles
        /// and DefineSubCatalogItems.
        /// </summary>
        private const string DeviceTypeId = "IWLAN_DistanceCalculator";
        /// <summary>
        /// Ids of top-level catalog categories; GetArticles compares catalog item ids against these
        /// to skip whole categories for a selection mode.
        /// </summary>
        private const string Antennas = "Antennas";
        private const string Accessories = "Accessories";
        private const string AccessPoint = "WlanDistanceCalculator.Catalogue.AccessPoint";
        public const string ClientModules = "WlanDistanceCalculator.Catalogue.ClientModules";

        public const string SelectionDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect";

        #endregion

        /// <summary>
        /// Returns true whenever ipcfProfinet is false, so the checks below apply only in IPCF
        /// mode. In that mode, controller-based articles are refused, and so is any article listed
        /// in MlfbsParticipantNotAllowedByProfinet. Any other article passes.
        /// </summary>
        public static bool CheckProfinetAllowsParticipant(
            IProductService productService, string mlfb, bool ipcfProfinet)
        {
            if (false == ipcfProfinet)
            {
                return true;
            }

            if (IwlanFilterHelper.IsControllerBased(productService, mlfb))
            {
                return false;
            }

            if (MlfbsParticipantNotAllowedByProfinet.Contains(mlfb))
                return false;

            return true;
        }

        /// <summary>
        /// Returns the free-space path loss in dB as a negative value, from the distance in metres
        /// and the frequency in MHz, computed as -20·log10(4πd/λ). Example: 2400 MHz gives λ =
        /// 299.792458E6 / 2.4E9 ≈ 0.1249 m, and 100 m gives 4π·100 / 0.1249 ≈ 10060, log10 ≈ 4.003,
        /// so the result is about -80.05. A distance of 0 returns 0 before the logarithm is
        /// reached.
        /// </summary>
        public static double CalcFreeSpaceLoss(int distanceInMeter, int frequency)
        {
            if (0 == distanceInMeter)
            {
                return 0.0;
            }

            // The frequency arrives in MHz and is scaled to Hz, so k below is the wavelength in
            // metres.
            var freqHz = frequency * Math.Pow(10, 6);
            var k = LightSpeed / freqHz;
            return -20 * Math.Log10(4 * Math.PI * distanceInMeter / k);
        }

        /// <summary>
        /// Radius in metres of the first Fresnel zone at the middle of the link, sqrt(λ·d)/2.
        /// GetFrequency returns MHz, and ×1000 turns that into kHz, so 299792.458 / frequency is
        /// the wavelength in metres. Example: 2400 MHz gives 2,400,000 and λ ≈ 0.1249 m; with 100
        /// m, sqrt(12.49) ≈ 3.53, and halved ≈ 1.77 m. A distance of 0 returns 0 without touching
        /// the model.
        /// </summary>
        public static double CalcRadiusFresnelZone(
            IGraph model, IProductService productService, int distance)
        {
            if (0 == distance)
            {
                return 0.0;
            }

            var frequency = GetFrequency(model, productService) * 1000;
            return Math.Sqrt(299792.458 / frequency * distance) / 2;
        }

        /// <summary>
        /// Received level in dBm at receiver: eirp plus freeSpaceLoss (already negative), minus the
        /// receiver's cable and accessory attenuation, plus the receiver's antenna gain. Example:
        /// eirp 20, loss -80.05, attenuation 3 and gain 6 give about -57.05. Returns 0 if either
        /// participant page has no device chosen.
        /// </summary>
        public static double CalcRecievedSignal(IGraph model,
                                                WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos,
                                                string receiver,
                                                string sender,
                                                double eirp,
                                                double freeSpaceLoss)
        {
            var cableHelper = new CableHelper(wlanDistanceConfiguratorMetaInfos);
            // Prepares the cable helper for the receiver's antenna page; GetParticipantAttenuation
            // sets the same page again before reading cable lists.
            cableHelper.SetDependedOnProperties(model, GetAntennaPageName(receiver));

            if (WlanDistanceStructureHelper.GetDeviceMlfbOption(model, receiver).HasNotValue())
            {
                return 0.0;
            }

            if (WlanDistanceStructureHelper.GetDeviceMlfbOption(model, sender).HasNotValue())
            {
                return 0.0;
            }

            var participantAttenuation = GetParticipantAttenuation(model,
                                                                   wlanDistanceConfiguratorMetaInfos.ProductService,
                                                                   cableHelper,
                                                                   receiver);
            var gain = GetAntennaGain(model,
                                      wlanDistanceConfiguratorMetaInfos.ProductService,
                                      GetAntennaPageName(receiver));
            // The gain comes back as an invariant-culture string from GetAntennaGain and is parsed
            // here before it is added.
            return eirp + freeSpaceLoss - participantAttenuation + InvariantCultureConverter.StringToDouble(gain);
        }

        /// <summary>
        /// Maps a received level in dBm to a 0–100 quality percentage in three bands. At -43 or
        /// above the result is 100. From -88 up to below -43 it is ((s+95)·189+262)/100, truncated:
        /// -60 gives (35·189+262)/100 = 68.77, so 68; -88 gives 15. Below -88 it is (s+95)·2,
        /// clamped at 0: -90 gives 10, and -95 or lower gives 0.
        /// </summary>
        public static int CalcRecivedSignalRatio(double currentRecievedSignal)
        {
            if (currentRecievedSignal >= -43)
            {
                return 100;
            }

            if (currentRecievedSignal < -43
                && currentRecievedSignal >= -88)
            {
                return (int)(((currentRecievedSignal + 95.0) * 189.0 + 262.0) /
                             100.0);
            }

            return Math.Max((int)((currentRecievedSignal + 95.0) * 2.0), 0);
        }

        /// <summary>
        /// EIRP in dBm of the sending participant. The device's transmit power is capped by the
        /// user's transmit-power attenuation choice (a value from "20" down to "5", see
        /// GetTransmitPowerAttenuationStringList). The antenna gain is added and the cable and
        /// accessory attenuation subtracted. Example: power 18, choice "15", gain 6 and attenuation
        /// 2 give 15 + 6 - 2 = 19. Returns 0 when no attenuation choice is set.
        /// </summary>
        public static double CalculateEirp(
            IGraph model,
            IProductService productService,
            CableHelper cableHelper,
            string sendingParticipantName)
        {
            var antennaName = GetAntennaPageName(sendingParticipantName);

            var transmitpowerAttenuationOption = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(
                                                     model, sendingParticipantName);
            if (null == transmitpowerAttenuationOption
                || transmitpowerAttenuationOption.HasNotValue())
            {
                return 0.0;
            }

            var transmitPower = GetTransmitPower(productService, model, sendingParticipantName);
            var gain = GetAntennaGain(model, productService, antennaName);
            var participantAttenuation = GetParticipantAttenuation(model,
                                                                       productService,
                                                                       cableHelper,
                                                                       sendingParticipantName);
            return Math.Min(transmitPower,
                            InvariantCultureConverter.StringToDouble(transmitpowerAttenuationOption.Value))
                 + InvariantCultureConverter.StringToDouble(gain)
                 - participantAttenuation;
        }

        /// <summary>
        /// Compares the computed EIRP with the maximum dBm that the product service allows for the
        /// sender's article groups, country, IEEE standard and channel. A value equal to the limit
        /// is Ok. A missing device, country, standard or channel gives Error rather than Ok.
        /// </summary>
        public static ErrorStatus CalculateEirpErrorStatus(
            IGraph model, double currentEirp, string sendingParticipantName, IProductService productService)
        {
            var deviceMlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, sendingParticipantName);
            if (null == deviceMlfbOption || deviceMlfbOption.HasNotValue())
            {
                return ErrorStatus.Error;
            }

            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var ieeeOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(model);
            if (countryOption.HasNotValue()
                || ieeeOption.HasNotValue()
                || wlanChannelOption.HasNotValue())
            {
                return ErrorStatus.Error;
            }

            // The limit is looked up by the article groups the device belongs to, not by the
            // article number itself.
            var deviceMlfbOptionArticleGroupMemberships = productService.GetArticleGroupNames(deviceMlfbOption.Value).ToList();
            var maxEirpValue = productService.GetDbm(deviceMlfbOptionArticleGroupMemberships,
                                                     countryOption.Value,
                                                     ieeeOption.Value,
                                                     InvariantCultureConverter.StringToInt(wlanChannelOption.Value));
            if (currentEirp <= maxEirpValue)
            {
                return ErrorStatus.Ok;
            }

            return ErrorStatus.Error;
        }

        /// <summary>
        /// Accepts a received level only inside a window whose upper edge is fixed at -40 dBm. The
        /// lower edge is -65 when withProfinet is set, otherwise the receiver sensitivity. Example
        /// with withProfinet: -50 is Ok, -38 is Error (too high) and -70 is Error (too low). When
        /// the sensitivity cannot be determined it comes back as 0, which lies above -40, so every
        /// level then yields Error.
        /// </summary>
        public static ErrorStatus CalculateRecievedSignalErrorStatus(
            double currentRecievedSignal, bool withProfinet, IProductService productService, IGraph model, string mlfb)
        {
            var receiverBorderMaximum = -40.0;
            var receiverBorderMinimum = withProfinet
                                            ? -65
                                            : GetRecieverSensitivity(productService, model, mlfb);

            if (currentRecievedSignal > receiverBorderMaximum)
            {
                // To high
                return ErrorStatus.Error;
            }

            if (currentRecievedSignal < receiverBorderMinimum)
            {
                // To low
                return ErrorStatus.Error;
            }

            return ErrorStatus.Ok;
        }

        /// <summary>
        /// Reserve in dB is the received level minus the receiver sensitivity, written as
        /// (sensitivity - received) · -1. Example: received -60 with sensitivity -85 gives 25. An
        /// empty or null sender name gives 0 without consulting the product service.
        /// </summary>
        public static double CalculateTransmissionReserve(IProductService productService,
                                                      IGraph model,
                                                      string sendingParticipantName,
                                                      double recievedSignal,
                                                      string mlfb)
        {
            return string.IsNullOrEmpty(sendingParticipantName)
                       ? 0
                       : (GetRecieverSensitivity(productService, model, mlfb) - recievedSignal) * -1.0;
        }

        /// <summary>
        /// Rates a reserve from CalculateTransmissionReserve. A PROFINET option that has no value
        /// yet yields Error before any threshold is checked.
        /// </summary>
        public static ErrorStatus CalculateTransmissionReserveErrorStatus(IGraph model,
                                                               double currentReserve)
        {
            var profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
            if (profiNetOption.HasNotValue())
            {
                return ErrorStatus.Error;
            }

            // In PROFINET IPCF mode the reserve passes at 0 or above. Otherwise the tiers are 20
            // dB or more Ok, 10 to under 20 Warning, and below 10 Error.
            if (profiNetOption.Value == ProfinetPair.ProfinetIPcf.TextId)
            {
                if (currentReserve >= 0)
                {
                    return ErrorStatus.Ok;
                }

                return ErrorStatus.Error;
            }

            if (currentReserve >= 20)
            {
                return ErrorStatus.Ok;
            }

            if (currentReserve >= 10)
            {
                return ErrorStatus.Warning;
            }

            return ErrorStatus.Error;
        }

        /// <summary>
        /// Recursively collects the selectable articles below parentCatalogItem for one selection
        /// mode. Group entries with no MLFB always survive the filters and are expanded
        /// recursively. Articles are kept only while a country is chosen. In device mode an article
        /// must also pass the client and PROFINET rules, and in antenna mode it must be usable in
        /// the current frequency band. Throws ArgumentNullException for a null parent.
        /// </summary>
        private static List<CatalogItem> DefineSubCatalogItems(IProductService productService,
                                                               IGraph model,
                                                               CatalogItem parentCatalogItem,
                                                               string deviceTypeId,
                                                               string participantMlfb,
                                                               SelectionModeArticleType selectionMode,
                                                               Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            if (null == parentCatalogItem)
            {
                throw new ArgumentNullException("parentCatalogItem");
            }

            // Only the direct children of the parent are fetched here; deeper levels come from the
            // recursive call at the end of the loop.
            var catalogList = productService.GetCatalog(deviceTypeId, parentCatalogItem).ToList();

            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var countryOptionIso = WlanDistanceStructureHelper.GetCountryIsoOption(model);

            // The devices already chosen on both participant pages decide whether client devices
            // may still be offered.
            var deviceOption1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage1");
            var deviceOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage2");

            var selectedProfiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
            var isProfinet = selectedProfiNetOption.HasValue && selectedProfiNetOption.ValueIsEqualTo(ProfinetPair.ProfinetIPcf.TextId);

            var participantList = new List<string>();
            if (deviceOption1.HasValue)
            {
                participantList.Add(deviceOption1.Value);
            }
            if (deviceOption2.HasValue)
            {
                participantList.Add(deviceOption2.Value);
            }

            // True when no chosen device is a client, for example when nothing is chosen yet or
            // both are access points. If a client is already chosen, clients stay offered only
            // when participantMlfb is set and is itself not an access point, that is, when the
            // page being edited holds that client. Otherwise only access points are listed.
            var bothCanSelectBothSides = !HaveAClient(productService, participantList);
            if (!bothCanSelectBothSides)
            {
                bothCanSelectBothSides = !String.IsNullOrEmpty(participantMlfb) &&
                                         !IsAccessPoint(productService,
                                                        participantMlfb);
            }

            // Filter results are collected per MLFB and then applied by the Where below, so an
            // article stays only if its own MLFB came back from the filter.
            var filteredList = new List<string>();

            // Filter by Country
            catalogList.ForEach(
                item =>
                {
                    if (!String.IsNullOrEmpty(item.Mlfb))
                    {
                        if (SelectionModeArticleType.Device == selectionMode)
                        {
                            filteredList.AddRange(
                                IwlanFilterHelper.FilterByCountry(
                                    new List<string> { item.Mlfb }, countryOption.Value));
                        }
                        else
                        {
                            // Antennas are filtered by radio licence for the participant device
                            // and the ISO country code instead of by the plain country value.
                            filteredList.AddRange(IwlanFilterHelper.FilterByAntennaLicence(
                                productService, participantMlfb, countryOptionIso.Value,
                                new List<string> { item.Mlfb }, radioLicences).ToList());
                        }
                    }
                });

            // Items without an MLFB are catalog groups; they are kept unfiltered so the recursion
            // below can filter their children.
            catalogList = catalogList.Where(
                item => String.IsNullOrEmpty(item.Mlfb) ||
                        filteredList.Contains(item.Mlfb)).ToList();

            // Filter by AP Group
            filteredList.Clear();
            catalogList.ForEach(
                item =>
                {
                    if (!String.IsNullOrEmpty(item.Mlfb))
                    {
                        // filteredList was cleared, so only devices that pass the AP group filter
                        // are kept by this step; antennas passed their licence filter above.
                        if (SelectionModeArticleType.Device == selectionMode)
                        {
                            filteredList.AddRange(
                                IwlanFilterHelper.FilterByApCountryGroup(
                                    productService, new List<string> { item.Mlfb }, countryOptionIso.Value, radioLicences));
                        }
                        else
                        {
                            filteredList.Add(item.Mlfb);
                        }
                    }
                });

            // Second pass: device articles must also belong to an access-point country group for
            // the ISO country.
            catalogList = catalogList.Where(
                item => String.IsNullOrEmpty(item.Mlfb) ||
                        filteredList.Contains(item.Mlfb)).ToList();

            var deviceFamilyCatalogListResult = new List<CatalogItem>();

            foreach (var catalogItem in catalogList)
            {
                // An article with no chosen country is neither added nor expanded, so the result
                // contains no articles until a country is set.
                if (catalogItem.IsArticle && countryOption.HasValue)
                {
                    if (SelectionModeArticleType.Device == selectionMode)
                    {
                        // Access points are always eligible; other devices only when
                        // bothCanSelectBothSides allows a client here. Either way the PROFINET
                        // IPCF rules must let the article through.
                        if ((IsAccessPoint(productService, catalogItem.Mlfb) ||
                             bothCanSelectBothSides)
                            && CheckProfinetAllowsParticipant(productService, catalogItem.Mlfb, isProfinet))
                        {
                            deviceFamilyCatalogListResult.Add(catalogItem);
                        }
                    }
                    else if (SelectionModeArticleType.Antenna == selectionMode)
                    {
                        // Frequencies above 5000 MHz read the 5 GHz usability flag; 5000 or below,
                        // including 0 when the channel settings are incomplete, read the 2 GHz
                        // flag.
                        var frequency = GetFrequency(model, productService);
                        var antennaUserableForPropertyName = frequency > 5000
                                                                 ? "AntennaUserableFor5GHz"
                                                                 : "AntennaUserableFor2GHz";

                        var antennaUserableForProperty = productService.GetPropertyValueById(catalogItem.Mlfb,
                                                                                             antennaUserableForPropertyName,
                                                                                             false);

                        // An antenna is listed only if its flag parses as true; any other value
                        // drops it.
                        if (InvariantCultureConverter.StringToBool(antennaUserableForProperty.AsString(null, false)))
                        {
                            deviceFamilyCatalogListResult.Add(catalogItem);
                        }

                    }
                }
                else if (false == catalogItem.IsArticle)
                {
                    // Sub-groups are expanded with the same filters and arguments, and their
                    // articles are appended in catalog order.
                    deviceFamilyCatalogListResult.AddRange(DefineSubCatalogItems(productService,
                                                                                 model,
                                                                                 catalogItem,
                                                                                 deviceTypeId,
                                                                                 participantMlfb,
                                                                                 selectionMode,
                                                                                 radioLicences));
                }
            }

            return deviceFamilyCatalogListResult;
        }

        /// <summary>
        /// Extra attenuation in dB from optional accessories on an antenna page. Each of the two
        /// flags that is set adds the attenuationPropertyName value of one fixed accessory article:
        /// the first for the panel feedthrough, the second for the lightning protection. With
        /// neither flag set the result is 0.
        /// </summary>
        private static double GetAccessoryAttenuation(IGraph model,
                                                      string antennaName,
                                                      string attenuationPropertyName,
                                                      IProductService productService)
        {
            var attenuation = 0.0;

            var panelFeedthroghOption = WlanDistanceStructureHelper.GetPanelFeedthroughOption(
                    model, antennaName);
            var lightningProtectionOption = WlanDistanceStructureHelper.GetLightningProtectionOption(
                    model, antennaName);

            if (panelFeedthroghOption.HasValue
                && panelFeedthroghOption.Value)
            {
                attenuation += GetDoubleFromProductService(productService,
                                                           "6GK5798-2PP00-2AA6",
                                                           attenuationPropertyName);
            }

            if (lightningProtectionOption.HasValue
                && lightningProtectionOption.Value)
            {
                attenuation += GetDoubleFromProductService(productService,
                                                           "6GK5798-2LP10-2AA6",
                                                           attenuationPropertyName);
            }

            return attenuation;
        }

        /// <summary>
        /// Gain bonus in dB for several antennas on one page: 2 antennas add 3.0, 3 antennas add
        /// 4.5. A missing option or any other count adds nothing.
        /// </summary>
        private static double GetAntennaCountBonus(UserSelectionConfiguratorOptionalString antennaAmountOption)
        {
            if (null == antennaAmountOption
                || antennaAmountOption.HasNotValue())
            {
                return 0.0;
            }


            var antennaCount = InvariantCultureConverter.StringToInt(antennaAmountOption.Value);
            if (antennaCount == 2)
            {
                return 3.0;
            }

            if (antennaCount == 3)
            {
                return 4.5;
            }

            return 0.0;
        }

        /// <summary>
        /// Returns the antenna gain in dB as an invariant-culture string, or null when it cannot be
        /// given. With an antenna article chosen, the gain is its catalog value for the current
        /// band plus the count bonus; for example 6 with 2 antennas gives "9". Without an antenna
        /// article, the device on the matching participant page decides. No device gives null, a
        /// device with an internal-antenna property gives "2", and otherwise the result is null.
        /// </summary>
        public static string GetAntennaGain(IGraph model,
                                            IProductService productService,
                                            string antennaPageName)
        {
            if (antennaPageName == null)
            {
                return null;
            }

            var frequency = GetFrequency(model, productService);

            var antennaMlfbOption = WlanDistanceStructureHelper.GetAntennaMlfbOption(
                model, antennaPageName);

            var deviceMlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(
                model, GetParticipantPageName(antennaPageName));

            // Below 5000 MHz, including 0 when channel settings are incomplete, the 2 GHz gain is
            // used; from 5000 upward, the 5 GHz gain.
            var propertyName = frequency < 5000
                                   ? "AntennaGain2GHz"
                                   : "AntennaGain5GHz";

            if (!antennaMlfbOption.HasValue 
                || string.IsNullOrEmpty(antennaMlfbOption.Value))
            {
                if (!deviceMlfbOption.HasValue 
                || string.IsNullOrEmpty(deviceMlfbOption.Value))
                {
                    return null;
                }
                // Choose "Built-In Antenna" option

                var antenna2G4 = productService.GetPropertyValueById(
                deviceMlfbOption.Value,
                "AntennaInternalCount",
                false);
                // Only the presence of the property is checked here, not its count;
                // IsAntennaInternal checks that the count is above 0.
                if (antenna2G4 != null)
                {
                    return 2.ToString();
                }

                return null;
            }

            var antennaGain = InvariantCultureConverter.StringToDouble(
                productService.GetPropertyValueById(
                    antennaMlfbOption.Value,
                    propertyName,
                    false).AsString(null, false));

            var antennaCountOption = WlanDistanceStructureHelper.GetAntennaAmountOption(
                model, antennaPageName);

            var antennaCountBonus = GetAntennaCountBonus(antennaCountOption);

            return InvariantCultureConverter.DoubleToString(antennaGain + antennaCountBonus);
        }

        /// <summary>
        /// Maps "DevicePage1" to "AntennaPage1"; any other name, null included, maps to
        /// "AntennaPage2". GetParticipantPageName is the reverse mapping.
        /// </summary>
        public static string GetAntennaPageName(string nameParticipantPage)
        {
            return nameParticipantPage == "DevicePage1" ? "AntennaPage1" : "AntennaPage2";
        }

        /// <summary>
        /// Entry point for the selection lists. It fetches the device family, builds a root catalog
        /// item at position "0" and asks for its top-level categories. It skips the categories that
        /// do not belong to the mode and expands each remaining one through DefineSubCatalogItems.
        /// If the device family is unknown, the result is an empty sequence.
        /// </summary>
        public static IEnumerable<CatalogItem> GetArticles(
            IProductService productService, IGraph model, string participantMlfb, SelectionModeArticleType selectionMode, Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            var deviceFamily = productService.GetDeviceFamily(DeviceTypeId);
            if (null == deviceFamily)
            {
                return Enumerable.Empty<CatalogItem>();
            }

            var rootCatalogItem = new CatalogItem(deviceFamily.Name, string.Empty, null, null, null);
            rootCatalogItem.Position = "0";
            var catalogList = productService.GetCatalog(DeviceTypeId,
                                                        rootCatalogItem).ToList();
            var deviceFamilyCatalogResult = new List<CatalogItem>();

            foreach (var catalogItem in catalogList)
            {
                // Device mode hides the antenna and accessory branches.
                if (SelectionModeArticleType.Device == selectionMode
                    && (catalogItem.Id == Antennas
                       || catalogItem.Id == Accessories))
                {
                    continue;
                }

                // Antenna mode hides the access-point, client-module and accessory branches,
                // leaving the antenna catalog.
                if (SelectionModeArticleType.Antenna == selectionMode
                    && (catalogItem.Id == AccessPoint
                        || catalogItem.Id == ClientModules
                        || catalogItem.Id == Accessories))
                {
                    continue;
                }

                deviceFamilyCatalogResult.AddRange(
                     DefineSubCatalogItems(productService,
                                                        model,
                                                        catalogItem,
                                                        DeviceTypeId,
                                                        participantMlfb,
                                                        selectionMode,
                                                        radioLicences));
            }

            return deviceFamilyCatalogResult;
        }

        /// <summary>
        /// Reads a numeric article property as a double; used for cable and accessory attenuation
        /// values.
        /// </summary>
        private static double GetDoubleFromProductService(
            IProductService productService, string mlfb, string propertyName)
        {
            return productService.GetArticlePropertyValue(mlfb, propertyName).AsDouble();
        }

        /// <summary>
        /// Returns the centre frequency of the chosen channel in MHz, as given by the product
        /// service for the country, IEEE standard and channel number. Returns 0 when any of the
        /// three is unset, and callers treat 0 as below 5000 MHz, that is, as the 2 GHz band.
        /// </summary>
        public static int GetFrequency(
            IGraph model, IProductService productService)
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(
                model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(
                model);
            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(
                model);

            if (countryOption.HasNotValue()
                || ieeeStandardOption.HasNotValue()
                || wlanChannelOption.HasNotValue())
            {
                return 0;
            }
            return productService.GetFrequencyOfChannel(countryOption.Value,
                                                        ieeeStandardOption.Value,
                                                        InvariantCultureConverter.StringToInt(
                                                            wlanChannelOption.Value));
        }

        /// <summary>
        /// Display text for an IEEE standard id. A null or empty id gives an empty string. A
        /// standard with no frequency band in the CSV data gives just its localized text. Otherwise
        /// the text combines a fixed localized label, the raw id and the localized band in
        /// parentheses.
        /// </summary>
        public static string GetIeeeStandardText(string ieeeStandard,
                                                 ITextAppComponent textAppComponent)
        {
            if (string.IsNullOrEmpty(ieeeStandard))
            {
                return string.Empty;
            }

            var frequencyBand = CsvHelper.GetFrequencyBandByIeeeStandard(ieeeStandard);
            return string.IsNullOrEmpty(frequencyBand)
                       ? textAppComponent.GetText(ieeeStandard)
                       : string.Format("{0} {1} ({2})",
                                       textAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.DefaultWlan"),
                                       ieeeStandard,
                                       textAppComponent.GetText(frequencyBand));
        }

        /// <summary>
        /// Total attenuation in dB between a participant's radio and its antenna. Each selected
        /// cable segment whose length matches an offered length adds that cable's attenuation for
        /// the current band. The panel feedthrough and lightning protection accessories are added
        /// on top. Returns 0 for a null name, for incomplete channel settings, or when no cable
        /// matched; in that last case the accessories are not counted either.
        /// </summary>
        public static double GetParticipantAttenuation(
            IGraph model,
            IProductService productService,
            CableHelper cableHelper,
            string participantName)
        {
            if (participantName == null)
            {
                return 0.0;
            }

            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(model);

            if (countryOption.HasNotValue()
                || ieeeStandardOption.HasNotValue()
                || wlanChannelOption.HasNotValue())
            {
                return 0.0;
            }

            var antennaPageName = GetAntennaPageName(participantName);
            // Sets up the helper for this participant's antenna page before any of its cable lists
            // are read below.
            cableHelper.SetDependedOnProperties(model, antennaPageName);

            var usedCableOptions = GetUsedCableOptions(model,
                                                       antennaPageName);
            var cableList = new List<string>();
            foreach (var cableOption in usedCableOptions)
            {
                var list = cableHelper.GetCableList(cableOption);
                if (null == list)
                {
                    continue;
                }

                // Item1 holds the offered lengths with units, Item2 the cable MLFBs in the same
                // order.
                var lengthUnitList = list.Item1.ToList();
                var mlfbUnitList = list.Item2.ToList();

                if (false == lengthUnitList.Any()
                    || false == mlfbUnitList.Any())
                {
                    continue;
                }

                // The cable option holds a length. Its index in the offered length list selects
                // the matching cable MLFB from the parallel list, so both lists must stay aligned.
                // A length that is not offered adds no cable. The value is parsed with the
                // application culture the length lists are written in.
                var indexLength = lengthUnitList.IndexOf(
                    ValueWithUnit.Create(
                        string.IsNullOrEmpty(cableOption.Value)
                            ? 0.0
                            : InvariantCultureConverter.StringToDouble(cableOption.Value),
                        lengthUnitList.First().Unit));
                if (indexLength != -1)
                {
                    cableList.Add(mlfbUnitList.ElementAt(indexLength));
                }
            }

            if (false == cableList.Any())
            {
                return 0.0;
            }

            var frequency = GetFrequency(model, productService);
            // The same band split as the gain: below 5000 MHz the 2 GHz attenuation property is
            // read, otherwise the 5 GHz one.
            var attenuationPropertyName = frequency < 5000
                                              ? "Attenuation2GHz"
                                              : "Attenuation5GHz";

            var accessoryAttenuation = GetAccessoryAttenuation(model,
                                                               antennaPageName,
                                                               attenuationPropertyName,
                                                               productService);

            // A cable MLFB that appears twice in the list, once per segment, is counted twice.
            return cableList.Sum(
                cableMlfb =>
                GetDoubleFromProductService(productService, cableMlfb, attenuationPropertyName))
                 + accessoryAttenuation;
        }

        /// <summary>
        /// Maps "AntennaPage1" to "DevicePage1"; any other name maps to "DevicePage2".
        /// </summary>
        public static string GetParticipantPageName(string nameAntennaPage)
        {
            return nameAntennaPage == "AntennaPage1" ? "DevicePage1" : "DevicePage2";
        }

        /// <summary>
        /// Minimum usable received level in dBm. It is 0 when the PROFINET option is unset, a fixed
        /// -65 in PROFINET IPCF mode, and otherwise the device- and rate-specific value from the
        /// product service.
        /// </summary>
        private static double GetRecieverSensitivity(
            IProductService productService, IGraph model, string mlfb)
        {
            var profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
            if (profiNetOption.HasNotValue())
            {
                return 0.0;
            }

            if (profiNetOption.Value
                == ProfinetPair.ProfinetIPcf.TextId)
            {
                return -65;
            }

            return GetRecieverSensitivityInternal(
                productService, model, mlfb);
        }

        /// <summary>
        /// Looks up receiver sensitivity by IEEE standard, data rate, frequency, channel width,
        /// device MLFB and guard interval. Channel width and guard interval are optional and passed
        /// as null when unset. Country, standard and data rate are required, and any of them
        /// missing gives 0. The country is required here but is not passed on to the lookup.
        /// </summary>
        private static double GetRecieverSensitivityInternal(
            IProductService productService, IGraph model, string mlfb)
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
            var channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(model);
            var guardIntervalOption = WlanDistanceStructureHelper.GetGuardIntervallOption(model);
            var dataRateOption = WlanDistanceStructureHelper.GetDataRateOption(model);

            var channelWidth = channelWidthOption.HasValue
                                   ? channelWidthOption.Value
                                   : null;
            var guardInterval = guardIntervalOption.HasValue
                                    ? guardIntervalOption.Value
                                    : null;
            var frequency = GetFrequency(model, productService);

            if (countryOption.HasNotValue()
                || ieeeStandardOption.HasNotValue()
                || dataRateOption.HasNotValue())
            {
                return 0.0;
            }

            return productService.GetRecieverSensitivity(
                    ieeeStandardOption.Value,
                    dataRateOption.Value,
                    frequency,
                    channelWidth,
                    mlfb,
                    GuardIntervalPair.GetGuardIntervalValue(guardInterval));
        }

        /// <summary>
        /// Maximum transmit power in dBm of the sending device for the current radio settings.
        /// Country, channel, standard and data rate are always required. For 802.11n standards,
        /// guard interval and channel width are required too. Any missing choice gives 0, which
        /// CalculateEirp then uses as the power before its cap is applied.
        /// </summary>
        private static double GetTransmitPower(IProductService productService,
                                               IGraph model,
                                               string sendingParticipantName)
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);

            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);

            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(model);

            var channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(model);

            var guardIntervalOption = WlanDistanceStructureHelper.GetGuardIntervallOption(model);

            var deviceMlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, sendingParticipantName);

            if (countryOption.HasNotValue()
                || wlanChannelOption.HasNotValue()
                || ieeeStandardOption.HasNotValue()
                || (CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandardOption.Value)
                    && (guardIntervalOption.HasNotValue()
                        || channelWidthOption.HasNotValue())))
            {
                return 0.0;
            }

            var dataRateOption = WlanDistanceStructureHelper.GetDataRateOption(model);
            if (dataRateOption.HasNotValue())
            {
                return 0.0;
            }

            // A missing channel width is passed as an empty string and a missing guard interval as
            // null.
            return productService.GetTransmitpowerSingle(
                countryOption.Value,
                ieeeStandardOption.Value,
                InvariantCultureConverter.StringToInt(
                    wlanChannelOption.Value),
                dataRateOption.Value,
                channelWidthOption.HasValue
                    ? channelWidthOption.Value
                    : string.Empty,
                deviceMlfbOption.Value,
                guardIntervalOption.HasValue
                    ? (int?)GuardIntervalPair.GetGuardIntervalValue(guardIntervalOption.Value)
                    : null);
        }

        /// <summary>
        /// Choices for the transmit-power attenuation option. Enumerable.Range(5, 16) yields 5 to
        /// 20, and the sequence is reversed so the list reads "20" down to "5" as invariant
        /// strings.
        /// </summary>
        public static IEnumerable<string> GetTransmitPowerAttenuationStringList()
        {
            return Enumerable.Range(5, 16)
                             .Select(InvariantCultureConverter.IntToString)
                             .Reverse();
        }

        /// <summary>
        /// Collects the cable length options set on an antenna page, over six possible segments
        /// between access point, panel feedthrough, lightning protection and antenna. Unset
        /// segments are left out. The order does not affect the sum taken in
        /// GetParticipantAttenuation.
        /// </summary>
        private static IEnumerable<UserSelectionConfiguratorOptionalString> GetUsedCableOptions(
            IGraph model, string antennaName)
        {
            var returnValue = new List<UserSelectionConfiguratorOptionalString>();

            var cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CableAccessPointToAntenna");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CableAccessPointToPanelFeedthrough");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CableAccessPointToLightningProtection");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CablePanelFeedthroughToAntenna");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CablePanelFeedthroughToLightningProtection");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model, antennaName, "CableLightningProtectionToAntenna");
            if (cableOption.HasValue)
            {
                returnValue.Add(cableOption);
            }

            return returnValue;
        }

        /// <summary>
        /// Display text for a channel. A null or empty value gives an empty string. With no known
        /// frequency, the localized text of the raw value is returned. Otherwise a localized
        /// channel label, the value and the frequency with the localized MHz symbol appended
        /// directly, with no space between them, are returned, for example label, "6" and "(2437"
        /// followed by the symbol.
        /// </summary>
        public static string GetWlanChannelText(string wlanChannelValue,
                                                IProductService productService,
                                                IGraph model,
                                                ITextAppComponent textAppComponent)
        {
            if (string.IsNullOrEmpty(wlanChannelValue))
            {
                return string.Empty;
            }

            var frequenzy = GetFrequency(model, productService);
            return frequenzy == 0
                       ? textAppComponent.GetText(wlanChannelValue)
                       : string.Format("{0} {1} ({2}{3})",
                                       textAppComponent.GetText("WlanDistanceCalculator.Settings.Channel"),
                                       wlanChannelValue,
                                       frequenzy,
                                       textAppComponent.GetText(Unit.MegaHertz.Symbol));
        }

        /// <summary>
        /// True if any listed participant is not an access point. The loop does not stop early, so
        /// every participant is checked. An empty list gives false.
        /// </summary>
        private static bool HaveAClient(IProductService productService, IEnumerable<string> participants)
        {
            var returnValue = false;

            foreach (var participantMlfb in participants)
            {
                if (!IsAccessPoint(productService, participantMlfb))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A device counts as an access point when it belongs to any one of three fixed article
        /// groups; membership is tested in order and the first hit returns true.
        /// </summary>
        public static bool IsAccessPoint(IProductService productService, string mlfb)
        {
            if (productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W760"))
            {
                return true;
            }

            if (productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W770"))
            {
                return true;
            }

            if (productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W780"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for a non-empty MLFB whose internal antenna count is above 0.
        /// </summary>
        public static bool IsAntennaInternal(IProductService productService, string participantMlfb)
        {
            if (string.IsNullOrEmpty(participantMlfb))
            {
                return false;
            }

            var property = productService.GetPropertyValueById(participantMlfb,
                                                               "AntennaInternalCount",
                                                               false);

            return property.AsInt() > 0;
        }
    }
}
