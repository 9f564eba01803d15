/*
 * Builds the option tree that a selection engine walks for a two-participant WLAN link: a settings
 * page, a graphics page holding two device pages, two antenna pages and a stretch page, plus
 * result and summary pages. The constructor creates the triggered and article actions and loads
 * the radio licence dictionary, which two of the triggered actions receive.
 * ConvertOldProjectDevice turns a stored device and its accessories into key/value pairs whose
 * keys are dotted paths into that same tree. Those keys only work while the names used in
 * BuildGraphicsTreeId and BuildSettingsId match the page and option names added by the Create*
 * methods. ClearSelection and the list hooks tell the engine how to reset or extend elements.
 */
using Cyravex.Base;
using Cyravex.Base.Globalization;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Services;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.ArticleActions;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Dialog;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Settings;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using IUserSelectionConfiguratorFactory = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IUserSelectionConfiguratorFactory;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator
{
    /// <summary>
    /// Implements both the configurator factory and the model initializer, so ModelInitializer can
    /// hand back the same instance and share its radio licences and meta infos.
    /// </summary>
    public class WlanDistanceCalculatorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        #region fields

        /// <summary>
        /// Shared by every action this factory creates and by the conversion code, which reads its
        /// SolutionGraph and ProductService.
        /// </summary>
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
        /// <summary>
        /// Filled once by SetRadioLicences from the located product service and passed to the
        /// device and antenna property actions.
        /// </summary>
        private Dictionary<string, List<RadioLicenceObject>> _radioLicences;

        #endregion

        /// <summary>
        /// TriggeredActions and ArticleActions hold lazy iterators, so no action object exists when
        /// the constructor returns; they are built when the engine first enumerates them.
        /// </summary>
        public WlanDistanceCalculatorFactory(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
            // Because GetTriggeredActions is an iterator, the _radioLicences it passes on is read
            // at enumeration time, after SetRadioLicences below has run, not now while the field
            // is still null. Each new enumeration also creates a fresh set of action instances.
            TriggeredActions = GetTriggeredActions(wlanDistanceConfiguratorMetaInfos);
            ArticleActions = GetArticleActions(wlanDistanceConfiguratorMetaInfos);
            // Must run before anyone enumerates TriggeredActions; an earlier enumeration would
            // hand null licences to InitializeDeviceProperties and InitializeAntennaProperties.
            SetRadioLicences();
        }

        private void SetRadioLicences()
        {
            // Resolved through the global service locator, so the factory cannot be built unless
            // an IProductSpecificService is registered.
            IProductSpecificService service = ServiceLocator.Current.GetInstance<IProductSpecificService>();
            _radioLicences = service.GetRadioLicenceDictionary();
        }

        /// <summary>
        /// Builds a key under the graphics page, for example devicePage "DevicePage2" and
        /// optionName "Streams" give "WlanDistanceConfigurator.GraphicsPage.DevicePage2.Streams".
        /// The middle segment must be a child page name such as DevicePage1, AntennaPage2 or
        /// WlanStretchPage.
        /// </summary>
        private static string BuildGraphicsTreeId(string devicePage, string optionName)
        {
            return "WlanDistanceConfigurator.GraphicsPage." + devicePage + "." + optionName;
        }

        /// <summary>
        /// Settings keys have one level less, for example "Country" gives
        /// "WlanDistanceConfigurator.SettingsPage.Country".
        /// </summary>
        private static string BuildSettingsId(string optionName)
        {
            return "WlanDistanceConfigurator.SettingsPage." + optionName;
        }

        /// <summary>
        /// Clearing a list means resizing it to the default count, which GetDefaultElementCount
        /// fixes at 0, so every element of the list is removed.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList list)
        {
            // Taken from the public method rather than a literal, so changing the default count
            // also changes what a clear leaves behind.
            int defaultElementCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, list, defaultElementCount, this);
        }

        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
        {
            element.ClearValue();
        }

        /// <summary>
        /// An integer element named "AntennaAmount" is set to 0 instead of being emptied; any other
        /// integer element, such as AntennaDistance, loses its value.
        /// </summary>
        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt element)
        {
            string name = element.Name;
            if (name == "AntennaAmount")
            {
                element.Value = 0;
            }
            else
            {
                element.ClearValue();
            }
        }

        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element)
        {
            element.ClearValue();
        }

        /// <summary>
        /// Adds two antenna pages with the same eleven options, one per participant. The names must
        /// stay equal to the option names that GetConvertedAntenna passes to BuildGraphicsTreeId,
        /// or converted values find no target.
        /// </summary>
        private void CreateAntennaPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // Page 1 belongs to participant one; the two booleans select the panel feedthrough and
            // the lightning protection, and the string options hold the article, amount and cable
            // lengths.
            UserSelectionConfiguratorComposition antennaPage1 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AntennaPage1", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "PanelFeedthrough", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "LightningProtection", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaMlfb", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaAmount", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToAntenna", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToPanelFeedthrough", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToLightningProtection", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToAntenna", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToLightningProtection", antennaPage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableLightningProtectionToAntenna", antennaPage1, this);
            // Page 2 repeats page 1 for participant two, so both pages can be set and cleared on
            // their own.
            UserSelectionConfiguratorComposition antennaPage2 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AntennaPage2", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "PanelFeedthrough", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "LightningProtection", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaMlfb", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaAmount", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToAntenna", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToPanelFeedthrough", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToLightningProtection", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToAntenna", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToLightningProtection", antennaPage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableLightningProtectionToAntenna", antennaPage2, this);
        }

        /// <summary>
        /// Adds one device page per participant with four string options. Only DeviceMlfb and
        /// TransmitPowerAttenuation are filled by the conversion code; SignalStrength and Streams
        /// are not set there.
        /// </summary>
        private void CreateDevicePage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition devicePage1 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DevicePage1", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "TransmitPowerAttenuation", devicePage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DeviceMlfb", devicePage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SignalStrength", devicePage1, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Streams", devicePage1, this);
            UserSelectionConfiguratorComposition devicePage2 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DevicePage2", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "TransmitPowerAttenuation", devicePage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DeviceMlfb", devicePage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SignalStrength", devicePage2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Streams", devicePage2, this);
        }

        /// <summary>
        /// Nests the device, antenna and stretch pages under GraphicsPage, which is why
        /// BuildGraphicsTreeId puts "GraphicsPage" between the root and the page name.
        /// </summary>
        private void CreateGraphicsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition graphicsPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "GraphicsPage", root);
            // The two flags sit on the graphics page itself, beside the nested pages.
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AssumeCurrentConfiguration", graphicsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AssumeCurrentConfigurationFromParticipantTwo", graphicsPage, this);
            CreateDevicePage(model, graphicsPage);
            CreateAntennaPage(model, graphicsPage);
            CreateWlanStretchPage(model, graphicsPage);
        }

        /// <summary>
        /// Result and summary pages are empty compositions with no options.
        /// </summary>
        private static void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ResultPage", root);
        }

        /// <summary>
        /// Every settings option is a string, including InternalCountryIso next to Country.
        /// "GuardIntervall" is spelled this way here and in GetConvertedSettings, and both
        /// spellings must stay equal.
        /// </summary>
        private void CreateSettingsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition settingsPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "SettingsPage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Country", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InternalCountryIso", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "IeeeStandard", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WlanChannel", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ProfiNet", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ChannelWidth", settingsPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GuardIntervall", settingsPage, this);
        }

        private static void CreateSummaryPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "SummaryPage", root);
        }

        /// <summary>
        /// AntennaDistance is the only integer option in the tree and is added with the arguments 0
        /// and 9999. The other three stretch options are strings, and DataRate is the one the
        /// conversion code fills from the participants.
        /// </summary>
        private void CreateWlanStretchPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition wlanStretchPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "WlanStretchPage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "AntennaDistance", wlanStretchPage, this, 0, 9999);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RadiusFresnelZone", wlanStretchPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "FreeSpaceLoss", wlanStretchPage, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DataRate", wlanStretchPage, this);
        }

        /// <summary>
        /// Yields three article actions (device, antenna and cable) as a lazy sequence, so each
        /// enumeration of ArticleActions creates new instances.
        /// </summary>
        private static IEnumerable<IArticleAction> GetArticleActions(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            yield return new DeviceArticles(wlanDistanceConfiguratorMetaInfos);
            yield return new AntennaArticles(wlanDistanceConfiguratorMetaInfos);
            yield return new CableArticles(wlanDistanceConfiguratorMetaInfos);
        }

        /// <summary>
        /// Maps one participant's stored antenna onto one antenna page and returns an empty list
        /// when either the device or the antenna is null. The amount is read from the device, every
        /// other value from the antenna.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetConvertedAntenna(Accessory oldDevice, Article oldAntenna, string nameAntenna)
        {
            if (null == oldDevice || null == oldAntenna)
            {
                return new List<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            string mlfb = oldAntenna.Mlfb;
            // Each property is read as an object and used only if it is a non-empty string; a
            // value of another type gives null through the as cast and is skipped like an empty
            // one.
            object amountAntenna = oldDevice.GetProperty("AmountAntenna");
            // The old flag names map onto the new options: ControlCabinetFeedthroughEnabled goes
            // to PanelFeedthrough and AntennaOutsideEnabled goes to LightningProtection.
            object controlCabinetFeedthroughEnabled = oldAntenna.GetProperty("ControlCabinetFeedthroughEnabled");
            object antennaOutsideEnabled = oldAntenna.GetProperty("AntennaOutsideEnabled");
            object accessPointToAntennaLength = oldAntenna.GetProperty("AccessPointToAntennaLength");
            // These property names are the keys stored on old antennas and must be kept as they
            // are, including the "Controll" spelling, or the lookups return nothing.
            object accessPointToControlCabinetFeedthroughLength = oldAntenna.GetProperty("AccessPointToControllCabinetFeedthroughLength");
            object accessPointToLightningProtectionLength = oldAntenna.GetProperty("AccessPointToLightningProtectionLength");
            object controlCabinetFeedthroughToAntennaLength = oldAntenna.GetProperty("ControllCabinetFeedthroughToAntennaLength");
            object controlCabinetFeedthroughToLightningProtectionLength = oldAntenna.GetProperty("ControllCabinetFeedthroughToLightningProtectionLength");
            object lightningProtectionToAntennaLength = oldAntenna.GetProperty("LightningProtectionToAntennaLength");
            if (!string.IsNullOrEmpty(mlfb))
            {
                // For nameAntenna "AntennaPage1" the key becomes
                // "WlanDistanceConfigurator.GraphicsPage.AntennaPage1.AntennaMlfb".
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "AntennaMlfb"), mlfb));
            }
            if (!string.IsNullOrEmpty(amountAntenna as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "AntennaAmount"), amountAntenna as string));
            }
            if (!string.IsNullOrEmpty(controlCabinetFeedthroughEnabled as string))
            {
                // Flag values are passed on as the stored strings and are not converted to
                // booleans here, although the target options are boolean.
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "PanelFeedthrough"), controlCabinetFeedthroughEnabled as string));
            }
            if (!string.IsNullOrEmpty(antennaOutsideEnabled as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "LightningProtection"), antennaOutsideEnabled as string));
            }
            if (!string.IsNullOrEmpty(accessPointToAntennaLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToAntenna"), accessPointToAntennaLength as string));
            }
            if (!string.IsNullOrEmpty(accessPointToControlCabinetFeedthroughLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToPanelFeedthrough"), accessPointToControlCabinetFeedthroughLength as string));
            }
            if (!string.IsNullOrEmpty(accessPointToLightningProtectionLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToLightningProtection"), accessPointToLightningProtectionLength as string));
            }
            if (!string.IsNullOrEmpty(controlCabinetFeedthroughToAntennaLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CablePanelFeedthroughToAntenna"), controlCabinetFeedthroughToAntennaLength as string));
            }
            if (!string.IsNullOrEmpty(controlCabinetFeedthroughToLightningProtectionLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CablePanelFeedthroughToLightningProtection"), controlCabinetFeedthroughToLightningProtectionLength as string));
            }
            if (!string.IsNullOrEmpty(lightningProtectionToAntennaLength as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableLightningProtectionToAntenna"), lightningProtectionToAntennaLength as string));
            }
            return list;
        }

        /// <summary>
        /// Static because it only reads the device; it returns an empty list for null and adds at
        /// most two pairs, the article and the transmit power attenuation.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetConvertedDevice(Accessory oldDevice, string participantName)
        {
            if (null == oldDevice)
            {
                return new List<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            string mlfb = oldDevice.Mlfb;
            object transmitPowerAttenuation = oldDevice.GetProperty("TransmitPowerAttenuation");
            if (!string.IsNullOrEmpty(mlfb))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(participantName, "DeviceMlfb"), mlfb));
            }
            if (!string.IsNullOrEmpty(transmitPowerAttenuation as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(participantName, "TransmitPowerAttenuation"), transmitPowerAttenuation as string));
            }
            return list;
        }

        /// <summary>
        /// Finds the two participants among the device's accessories, converts each onto its own
        /// device and antenna page, and writes one shared data rate.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetConvertedDevices(ISolutionGraph solutionGraph, Device device)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // Only accessories that carry a WlanParticipant property count as participants; other
            // accessories, such as antennas fitted to the device, are left out here.
            List<Accessory> oldParticipants = solutionGraph.GetAccessories(device).ToList().Where((Accessory accessory) => accessory.GetProperty("WlanParticipant") != null).ToList();
            // Index 0 is participant one and index 1 is participant two. SingleOrDefault throws if
            // two participants share an index and gives null if none has it.
            Accessory participantOne = oldParticipants.SingleOrDefault((Accessory oldDevice) => InvariantCultureConverter.StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 0);
            Accessory participantTwo = oldParticipants.SingleOrDefault((Accessory oldDevice) => InvariantCultureConverter.StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 1);
            // Starts empty so that, without participant one, participant two's rate is compared
            // against an empty string.
            string dataRate = string.Empty;
            if (null != participantOne)
            {
                list.AddRange(GetConvertedDevice(participantOne, "DevicePage1"));
                // The antenna is the first accessory of the participant that belongs to the
                // "Antenna" article group; if none does, GetConvertedAntenna gets null and adds
                // nothing.
                Accessory oldAntenna = ModuleHelper.GetAccessories(solutionGraph, participantOne).FirstOrDefault((Accessory accessory) => IsAntenna(_wlanDistanceConfiguratorMetaInfos.ProductService, accessory));
                list.AddRange(GetConvertedAntenna(participantOne, oldAntenna, "AntennaPage1"));
                // May be null if the property is missing or not a string, and is kept as the
                // starting rate.
                dataRate = (participantOne.GetProperty("DataRate") as string);
            }
            if (null != participantTwo)
            {
                list.AddRange(GetConvertedDevice(participantTwo, "DevicePage2"));
                Accessory oldAntenna = ModuleHelper.GetAccessories(solutionGraph, participantTwo).FirstOrDefault((Accessory accessory) => IsAntenna(_wlanDistanceConfiguratorMetaInfos.ProductService, accessory));
                list.AddRange(GetConvertedAntenna(participantTwo, oldAntenna, "AntennaPage2"));
                object participantTwoDataRate = participantTwo.GetProperty("DataRate");
                // Keeps the higher of the two rates, compared as numbers: participant one "54" and
                // participant two "150" store "150", while an empty rate from participant two
                // leaves participant one's value in place.
                if (!string.IsNullOrEmpty(participantTwoDataRate as string) && InvariantCultureConverter.StringToDouble(participantTwoDataRate as string) > InvariantCultureConverter.StringToDouble(dataRate))
                {
                    dataRate = (participantTwoDataRate as string);
                }
                // The data rate pair is written only when participant two exists, and its value
                // can still be empty or null if neither participant stored a rate.
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId("WlanStretchPage", "DataRate"), dataRate));
            }
            return list;
        }

        /// <summary>
        /// Converts the device-level settings into settings page keys, skipping any property that
        /// is missing or not a non-empty string.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetConvertedSettings(Device device)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            object country = device.GetProperty("Country");
            object wlanStandard = device.GetProperty("WlanStandard");
            object wlanChannel = device.GetProperty("WlanChannel");
            object profiNet = device.GetProperty("ProfiNet");
            object oldChannelWidth = device.GetProperty("ChannelWidth");
            object oldGuardInterval = device.GetProperty("GuardInterval");
            if (!string.IsNullOrEmpty(country as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("Country"), country as string));
            }
            if (!string.IsNullOrEmpty(wlanStandard as string))
            {
                // The stored property is called WlanStandard but targets the IeeeStandard option.
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("IeeeStandard"), wlanStandard as string));
            }
            if (!string.IsNullOrEmpty(wlanChannel as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("WlanChannel"), wlanChannel as string));
            }
            if (!string.IsNullOrEmpty(profiNet as string))
            {
                // The stored value is read as a boolean: true picks the ProfinetIPcf text id and
                // false picks ProfinetDcf, so the option receives a text id rather than the raw
                // flag.
                string profiNetTextId = InvariantCultureConverter.StringToBool(profiNet as string) ? ProfinetPair.ProfinetIPcf.TextId : ProfinetPair.ProfinetDcf.TextId;
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("ProfiNet"), profiNetTextId));
            }
            string channelWidth = oldChannelWidth as string;
            if (!string.IsNullOrEmpty(channelWidth))
            {
                // Matches by substring, taking the one known channel width whose text contains the
                // old value. SingleOrDefault throws if several entries contain it and gives null
                // if none does, and a null value is still added.
                string matchingChannelWidth = CsvResourceConstants.ChannelWidths.GetChannelWidths().SingleOrDefault((string chanWidth) => chanWidth.Contains(channelWidth));
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("ChannelWidth"), matchingChannelWidth));
            }
            if (!string.IsNullOrEmpty(oldGuardInterval as string))
            {
                // Compares each known interval, written as an invariant-culture integer string,
                // with the stored text. When nothing matches, the null-conditional gives a null
                // text id, which is still added.
                GuardIntervalPair guardIntervalPair = GuardIntervalPair.GetGuardIntervalList().SingleOrDefault((GuardIntervalPair guardInterval) => InvariantCultureConverter.IntToString(guardInterval.Interval) == (oldGuardInterval as string));
                string guardIntervalTextId = guardIntervalPair?.TextId;
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("GuardIntervall"), guardIntervalTextId));
            }
            return list;
        }

        /// <summary>
        /// Yields fourteen triggered actions in a fixed order as a lazy sequence. Only the two
        /// property initializers receive the radio licences, and they read the field at enumeration
        /// time, not when this method is called.
        /// </summary>
        private IEnumerable<WlanDistanceConfiguratorTriggeredAction> GetTriggeredActions(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            yield return new AssumeCurrentConfiguration(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeDefaultSettingsList(wlanDistanceConfiguratorMetaInfos);
            yield return new SetSettingsAfterChange(wlanDistanceConfiguratorMetaInfos);
            // Written with its full namespace because the class name InternalCountryIso is also
            // used as an option name on the settings page.
            yield return new Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Settings.InternalCountryIso(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeWlanStretch(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeDeviceProperties(wlanDistanceConfiguratorMetaInfos, _radioLicences);
            yield return new CalculateSignalStrength(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeAntenna(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeAntennaProperties(wlanDistanceConfiguratorMetaInfos, _radioLicences);
            yield return new InitializeCables(wlanDistanceConfiguratorMetaInfos);
            yield return new CalculateStreams(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeDataRate(wlanDistanceConfiguratorMetaInfos);
            yield return new ResetAntennaByIeee(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeSelectionDialog(wlanDistanceConfiguratorMetaInfos);
        }

        /// <summary>
        /// Decides what counts as an antenna by article group membership of its Mlfb. Public and
        /// static, so it needs the product service passed in and the conversion lambdas can call it
        /// without the meta infos.
        /// </summary>
        public static bool IsAntenna(IProductService productService, Accessory accessory)
        {
            return productService.IsMemberOfArticleGroup(accessory.Mlfb, "Antenna");
        }

        public IEnumerable<IArticleAction> ArticleActions { get; }

        /// <summary>
        /// Returns this factory, which implements IModelInitializer itself; no separate initializer
        /// object is created.
        /// </summary>
        public IModelInitializer ModelInitializer
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Typed as ITriggeredAction, while the constructor assigns the more specific
        /// WlanDistanceConfiguratorTriggeredAction sequence.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// The input is cast directly, so anything that is not a Device throws InvalidCastException
        /// before the type id check. Only devices with type id "IWLAN_DistanceCalculator" are
        /// converted, and any other device gives an empty sequence.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject businessObject)
        {
            Device device = (Device)businessObject;
            if (device.DeviceTypeId != "IWLAN_DistanceCalculator")
            {
                return Enumerable.Empty<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // Pairs are collected in order: settings, then participants and antennas, then the
            // antenna distance; a key appears only when its stored value was found.
            IEnumerable<KeyValuePair<string, string>> convertedSettings = GetConvertedSettings(device);
            list.AddRange(convertedSettings);
            IEnumerable<KeyValuePair<string, string>> convertedDevices = GetConvertedDevices(_wlanDistanceConfiguratorMetaInfos.SolutionGraph, device);
            list.AddRange(convertedDevices);
            // The distance is passed on as the stored string, although its target option is the
            // integer AntennaDistance.
            object antennaDistance = device.GetProperty("AntennaDistance");
            if (!string.IsNullOrEmpty(antennaDistance as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId("WlanStretchPage", "AntennaDistance"), antennaDistance as string));
            }
            return list;
        }

        /// <summary>
        /// Dispatches on the runtime type of the element and returns after the first match. Lists
        /// shrink to the default count, and optional values are cleared, apart from the
        /// AntennaAmount rule for integers. An element of any other type is left unchanged.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorList)
            {
                ClearList(model, element as UserSelectionConfiguratorList);
                return;
            }
            if (element is UserSelectionConfiguratorOptionalString)
            {
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
                return;
            }
            if (element is UserSelectionConfiguratorOptionalInt)
            {
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
                return;
            }
            if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
        }

        /// <summary>
        /// No list types exist in this tree, so this throws WlanDistanceConfiguratorException once
        /// the parent list has been looked up; the name it reads is not used.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            string name = core.GetParentList(listElementModel).Name;
            throw new WlanDistanceConfiguratorException("Tried to create ViewModel for unknown list type.");
        }

        /// <summary>
        /// Builds a fresh graph on each call: the root, then the settings, graphics, result and
        /// summary pages in that order.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            IGraph graph = new GraphFactory().CreateGraph();
            // Set before any node is added, so the change events it enables are in effect while
            // the pages are built.
            graph.RaiseAggregatesObjectChanged = true;
            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "WlanDistanceConfigurator");
            CreateSettingsPage(graph, root);
            CreateGraphicsPage(graph, root);
            CreateResultPage(graph, root);
            CreateSummaryPage(graph, root);
            return graph;
        }

        /// <summary>
        /// Zero elements is both the default list size and the size ClearList shrinks a list to.
        /// </summary>
        public int GetDefaultElementCount()
        {
            return 0;
        }

        /// <summary>
        /// Like CreateNewListElementViewModel, this throws WlanDistanceConfiguratorException for
        /// every list, since the tree defines no list types.
        /// </summary>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            string name = list.Name;
            throw new WlanDistanceConfiguratorException("Tried to create list element for unknown list type.");
        }
    }
}
