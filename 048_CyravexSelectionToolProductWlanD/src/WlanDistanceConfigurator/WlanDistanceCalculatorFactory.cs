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
    public class WlanDistanceCalculatorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        #region fields

        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
        private Dictionary<string, List<RadioLicenceObject>> _radioLicences;

        #endregion

        public WlanDistanceCalculatorFactory(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
            // Both sequences are lazy iterators. The action objects are created again on each
            // enumeration.
            TriggeredActions = GetTriggeredActions(wlanDistanceConfiguratorMetaInfos);
            ArticleActions = GetArticleActions(wlanDistanceConfiguratorMetaInfos);
            // The licence dictionary is loaded after TriggeredActions is assigned. This still
            // works because the iterator reads _radioLicences only when it is enumerated. If the
            // iterator is enumerated before this call, null is passed to the actions that take it.
            SetRadioLicences();
        }

        private void SetRadioLicences()
        {
            IProductSpecificService service = ServiceLocator.Current.GetInstance<IProductSpecificService>();
            _radioLicences = service.GetRadioLicenceDictionary();
        }

        /// <summary>
        /// Builds the full model path of an option below GraphicsPage. For example, ("DevicePage1",
        /// "DeviceMlfb") gives "WlanDistanceConfigurator.GraphicsPage.DevicePage1.DeviceMlfb". The
        /// composition names created in the Create methods must stay in step with these strings.
        /// </summary>
        private static string BuildGraphicsTreeId(string devicePage, string optionName)
        {
            return "WlanDistanceConfigurator.GraphicsPage." + devicePage + "." + optionName;
        }

        /// <summary>
        /// Builds the path of an option on SettingsPage. For example, "Country" gives
        /// "WlanDistanceConfigurator.SettingsPage.Country".
        /// </summary>
        private static string BuildSettingsId(string optionName)
        {
            return "WlanDistanceConfigurator.SettingsPage." + optionName;
        }

        /// <summary>
        /// Resets the list to the default count, which is 0, so clearing empties it.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList list)
        {
            int defaultElementCount = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, list, defaultElementCount, this);
        }

        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
        {
            element.ClearValue();
        }

        /// <summary>
        /// An option named "AntennaAmount" is reset to 0 instead of being cleared. Every other
        /// optional int loses its value.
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
        /// Both antenna pages get the same option names. The converters rely on these names to
        /// address each participant's antenna.
        /// </summary>
        private void CreateAntennaPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AntennaPage1", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "PanelFeedthrough", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "LightningProtection", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaMlfb", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaAmount", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToAntenna", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToPanelFeedthrough", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToLightningProtection", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToAntenna", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToLightningProtection", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableLightningProtectionToAntenna", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition2 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AntennaPage2", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "PanelFeedthrough", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "LightningProtection", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaMlfb", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AntennaAmount", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToAntenna", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToPanelFeedthrough", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableAccessPointToLightningProtection", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToAntenna", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CablePanelFeedthroughToLightningProtection", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CableLightningProtectionToAntenna", userSelectionConfiguratorComposition2, this);
        }

        /// <summary>
        /// Both device pages share one set of option names. Page 1 belongs to participant index 0
        /// and page 2 to participant index 1.
        /// </summary>
        private void CreateDevicePage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DevicePage1", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "TransmitPowerAttenuation", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DeviceMlfb", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SignalStrength", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Streams", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition2 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "DevicePage2", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "TransmitPowerAttenuation", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DeviceMlfb", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SignalStrength", userSelectionConfiguratorComposition2, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Streams", userSelectionConfiguratorComposition2, this);
        }

        private void CreateGraphicsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "GraphicsPage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AssumeCurrentConfiguration", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AssumeCurrentConfigurationFromParticipantTwo", userSelectionConfiguratorComposition, this);
            CreateDevicePage(model, userSelectionConfiguratorComposition);
            CreateAntennaPage(model, userSelectionConfiguratorComposition);
            CreateWlanStretchPage(model, userSelectionConfiguratorComposition);
        }

        private static void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ResultPage", root);
        }

        private void CreateSettingsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "SettingsPage", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Country", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InternalCountryIso", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "IeeeStandard", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WlanChannel", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ProfiNet", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ChannelWidth", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GuardIntervall", userSelectionConfiguratorComposition, this);
        }

        private static void CreateSummaryPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "SummaryPage", root);
        }

        private void CreateWlanStretchPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition userSelectionConfiguratorComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "WlanStretchPage", root);
            // The antenna distance is limited to the range 0 to 9999.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "AntennaDistance", userSelectionConfiguratorComposition, this, 0, 9999);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "RadiusFresnelZone", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "FreeSpaceLoss", userSelectionConfiguratorComposition, this);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DataRate", userSelectionConfiguratorComposition, this);
        }

        private static IEnumerable<IArticleAction> GetArticleActions(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            yield return new DeviceArticles(wlanDistanceConfiguratorMetaInfos);
            yield return new AntennaArticles(wlanDistanceConfiguratorMetaInfos);
            yield return new CableArticles(wlanDistanceConfiguratorMetaInfos);
        }

        /// <summary>
        /// Maps one old participant's antenna onto the given antenna page. The amount comes from
        /// the device, not from the antenna. Values that are not non-empty strings are skipped, so
        /// only set properties become keys. A null device or null antenna gives an empty list.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetConvertedAntenna(Accessory oldDevice, Article oldAntenna, string nameAntenna)
        {
            if (null == oldDevice || null == oldAntenna)
            {
                return new List<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            string mlfb = oldAntenna.Mlfb;
            object property = oldDevice.GetProperty("AmountAntenna");
            object property2 = oldAntenna.GetProperty("ControlCabinetFeedthroughEnabled");
            object property3 = oldAntenna.GetProperty("AntennaOutsideEnabled");
            object property4 = oldAntenna.GetProperty("AccessPointToAntennaLength");
            object property5 = oldAntenna.GetProperty("AccessPointToControllCabinetFeedthroughLength");
            object property6 = oldAntenna.GetProperty("AccessPointToLightningProtectionLength");
            object property7 = oldAntenna.GetProperty("ControllCabinetFeedthroughToAntennaLength");
            object property8 = oldAntenna.GetProperty("ControllCabinetFeedthroughToLightningProtectionLength");
            object property9 = oldAntenna.GetProperty("LightningProtectionToAntennaLength");
            if (!string.IsNullOrEmpty(mlfb))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "AntennaMlfb"), mlfb));
            }
            if (!string.IsNullOrEmpty(property as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "AntennaAmount"), property as string));
            }
            if (!string.IsNullOrEmpty(property2 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "PanelFeedthrough"), property2 as string));
            }
            if (!string.IsNullOrEmpty(property3 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "LightningProtection"), property3 as string));
            }
            if (!string.IsNullOrEmpty(property4 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToAntenna"), property4 as string));
            }
            if (!string.IsNullOrEmpty(property5 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToPanelFeedthrough"), property5 as string));
            }
            if (!string.IsNullOrEmpty(property6 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableAccessPointToLightningProtection"), property6 as string));
            }
            if (!string.IsNullOrEmpty(property7 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CablePanelFeedthroughToAntenna"), property7 as string));
            }
            if (!string.IsNullOrEmpty(property8 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CablePanelFeedthroughToLightningProtection"), property8 as string));
            }
            if (!string.IsNullOrEmpty(property9 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(nameAntenna, "CableLightningProtectionToAntenna"), property9 as string));
            }
            return list;
        }

        /// <summary>
        /// Maps an old participant's order number and transmit power attenuation onto the given
        /// device page. Empty or non-string values are skipped.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetConvertedDevice(Accessory oldDevice, string participantName)
        {
            if (null == oldDevice)
            {
                return new List<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            string mlfb = oldDevice.Mlfb;
            object property = oldDevice.GetProperty("TransmitPowerAttenuation");
            if (!string.IsNullOrEmpty(mlfb))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(participantName, "DeviceMlfb"), mlfb));
            }
            if (!string.IsNullOrEmpty(property as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId(participantName, "TransmitPowerAttenuation"), property as string));
            }
            return list;
        }

        private IEnumerable<KeyValuePair<string, string>> GetConvertedDevices(ISolutionGraph solutionGraph, Device identifiable)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // Only accessories that carry a "WlanParticipant" property count as old link devices.
            // Other accessories of the device are never converted.
            List<Accessory> list2 = solutionGraph.GetAccessories(identifiable).ToList().Where((Accessory accessory) => accessory.GetProperty("WlanParticipant") != null).ToList();
            // SingleOrDefault throws if more than one old accessory carries participant index 0.
            // Only indexes 0 and 1 are mapped, to device and antenna page 1 and page 2. Any other
            // index is ignored.
            Accessory participantOne = list2.SingleOrDefault((Accessory oldDevice) => InvariantCultureConverter.StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 0);
            Accessory participantTwo = list2.SingleOrDefault((Accessory oldDevice) => InvariantCultureConverter.StringToInt(oldDevice.GetProperty("WlanParticipant") as string) == 1);
            // This holds the data rate chosen so far. It stays empty when participant one is
            // missing, and it becomes null when participant one has no "DataRate" string.
            string empty = string.Empty;
            if (null != participantOne)
            {
                list.AddRange(GetConvertedDevice(participantOne, "DevicePage1"));
                // The first accessory below the participant that belongs to the "Antenna" article
                // group is taken as its antenna. When there is none, GetConvertedAntenna returns
                // an empty list.
                Accessory oldAntenna = ModuleHelper.GetAccessories(solutionGraph, participantOne).FirstOrDefault((Accessory accessory) => IsAntenna(_wlanDistanceConfiguratorMetaInfos.ProductService, accessory));
                list.AddRange(GetConvertedAntenna(participantOne, oldAntenna, "AntennaPage1"));
                empty = (participantOne.GetProperty("DataRate") as string);
            }
            if (null != participantTwo)
            {
                list.AddRange(GetConvertedDevice(participantTwo, "DevicePage2"));
                Accessory oldAntenna2 = ModuleHelper.GetAccessories(solutionGraph, participantTwo).FirstOrDefault((Accessory accessory) => IsAntenna(_wlanDistanceConfiguratorMetaInfos.ProductService, accessory));
                list.AddRange(GetConvertedAntenna(participantTwo, oldAntenna2, "AntennaPage2"));
                object property = participantTwo.GetProperty("DataRate");
                // The higher of the two participants' data rates wins. Participant two's value
                // replaces participant one's only when it is non-empty and parses to a larger
                // number. Example: "54" from participant one and "150" from participant two gives
                // "150".
                if (!string.IsNullOrEmpty(property as string) && InvariantCultureConverter.StringToDouble(property as string) > InvariantCultureConverter.StringToDouble(empty))
                {
                    empty = (property as string);
                }
                // The data rate entry is written only in this branch, so it appears only when a
                // participant two exists. It may then carry participant one's value, or null when
                // participant one was absent or had no rate.
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId("WlanStretchPage", "DataRate"), empty));
            }
            return list;
        }

        /// <summary>
        /// Reads the old device-level radio settings and maps each one to its key under
        /// SettingsPage. The old "WlanStandard" value is stored under "IeeeStandard".
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> GetConvertedSettings(Device identifiable)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            object property = identifiable.GetProperty("Country");
            object property2 = identifiable.GetProperty("WlanStandard");
            object property3 = identifiable.GetProperty("WlanChannel");
            object property4 = identifiable.GetProperty("ProfiNet");
            object property5 = identifiable.GetProperty("ChannelWidth");
            object oldGuardInterval = identifiable.GetProperty("GuardInterval");
            if (!string.IsNullOrEmpty(property as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("Country"), property as string));
            }
            if (!string.IsNullOrEmpty(property2 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("IeeeStandard"), property2 as string));
            }
            if (!string.IsNullOrEmpty(property3 as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("WlanChannel"), property3 as string));
            }
            if (!string.IsNullOrEmpty(property4 as string))
            {
                // The old boolean is mapped to a text id: true gives the IPcf entry and false
                // gives the DCF entry.
                string value = InvariantCultureConverter.StringToBool(property4 as string) ? ProfinetPair.ProfinetIPcf.TextId : ProfinetPair.ProfinetDcf.TextId;
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("ProfiNet"), value));
            }
            string channelWidth = property5 as string;
            if (!string.IsNullOrEmpty(channelWidth))
            {
                // The old value is matched by substring against the known channel widths. Zero
                // matches store a null value under the setting key. More than one match makes
                // SingleOrDefault throw.
                string value2 = CsvResourceConstants.ChannelWidths.GetChannelWidths().SingleOrDefault((string chanWidth) => chanWidth.Contains(channelWidth));
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("ChannelWidth"), value2));
            }
            if (!string.IsNullOrEmpty(oldGuardInterval as string))
            {
                // Old projects stored the guard interval as an integer string. It is matched
                // against the invariant-culture text of each known interval. When nothing matches,
                // a null text id is still stored.
                GuardIntervalPair guardIntervalPair = GuardIntervalPair.GetGuardIntervalList().SingleOrDefault((GuardIntervalPair guardInterval) => InvariantCultureConverter.IntToString(guardInterval.Interval) == (oldGuardInterval as string));
                string value3 = guardIntervalPair?.TextId;
                list.Add(new KeyValuePair<string, string>(BuildSettingsId("GuardIntervall"), value3));
            }
            return list;
        }

        /// <summary>
        /// The actions are yielded in this fixed order. Consumers may depend on this sequence, so
        /// keep it when adding or moving an action.
        /// </summary>
        private IEnumerable<WlanDistanceConfiguratorTriggeredAction> GetTriggeredActions(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            yield return new AssumeCurrentConfiguration(wlanDistanceConfiguratorMetaInfos);
            yield return new InitializeDefaultSettingsList(wlanDistanceConfiguratorMetaInfos);
            yield return new SetSettingsAfterChange(wlanDistanceConfiguratorMetaInfos);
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
        /// An accessory counts as an antenna when its order number belongs to the article group
        /// "Antenna".
        /// </summary>
        public static bool IsAntenna(IProductService productService, Accessory accessory)
        {
            return productService.IsMemberOfArticleGroup(accessory.Mlfb, "Antenna");
        }

        public IEnumerable<IArticleAction> ArticleActions { get; }

        public IModelInitializer ModelInitializer
        {
            get
            {
                return this;
            }
        }

        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// Converts an old project device into key/value pairs keyed by model path. The order is
        /// settings first, then participants, then antenna distance. Devices of any other type id
        /// yield nothing. The cast throws if the business object is not a Device.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject businessObject)
        {
            Device identifiable = (Device)businessObject;
            if (identifiable.DeviceTypeId != "IWLAN_DistanceCalculator")
            {
                return Enumerable.Empty<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            IEnumerable<KeyValuePair<string, string>> convertedSettings = GetConvertedSettings(identifiable);
            list.AddRange(convertedSettings);
            IEnumerable<KeyValuePair<string, string>> convertedDevices = GetConvertedDevices(_wlanDistanceConfiguratorMetaInfos.SolutionGraph, identifiable);
            list.AddRange(convertedDevices);
            // The antenna distance is taken from the device itself, not from a participant.
            object property = identifiable.GetProperty("AntennaDistance");
            if (!string.IsNullOrEmpty(property as string))
            {
                list.Add(new KeyValuePair<string, string>(BuildGraphicsTreeId("WlanStretchPage", "AntennaDistance"), property as string));
            }
            return list;
        }

        /// <summary>
        /// Dispatches by element type. Element types that are not listed are left unchanged.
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

        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            string name = core.GetParentList(listElementModel).Name;
            throw new WlanDistanceConfiguratorException("Tried to create ViewModel for unknown list type.");
        }

        /// <summary>
        /// Builds the full selection tree under the root "WlanDistanceConfigurator". Aggregate
        /// change events are switched on so that option changes propagate upward.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            IGraph graph = new GraphFactory().CreateGraph();
            graph.RaiseAggregatesObjectChanged = true;
            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "WlanDistanceConfigurator");
            CreateSettingsPage(graph, root);
            CreateGraphicsPage(graph, root);
            CreateResultPage(graph, root);
            CreateSummaryPage(graph, root);
            return graph;
        }

        public int GetDefaultElementCount()
        {
            return 0;
        }

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            string name = list.Name;
            throw new WlanDistanceConfiguratorException("Tried to create list element for unknown list type.");
        }
    }
}
