namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Xml.Linq;
    using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Services;
    using Resources;
    using Text;
    using ValueObjects;

    /// <summary>
    /// provides some helper methods
    /// </summary>
    public static class MallProductsHelper
    {
        #region constants

        private const string DefaultTextExtension = ".Accessory";

        #endregion constants

        #region methods

        /// <summary>
        /// provides the right javascript content for the specific device
        /// </summary>
        /// <param name="metaInfos">the informations for the product according to which the script should created.</param>
        /// <returns>a a javascript html content like '{shared_data['MLFB']}' or an empty string if the device type of the specified device information is unknown.</returns>
        private static string CreateBrowserScript(MallProductsBrowserMetaInfos metaInfos)
        {
            // Drives and motors share one template pair, so they are checked before the switch
            // rather than listed as separate cases.
            if (metaInfos.CurrentDevice.DeviceTypeId == "Drives" || metaInfos.CurrentDevice.DeviceTypeId == "Motors")
            {
                return CreateScriptDtConfigurator(metaInfos);
            }

            switch (metaInfos.CurrentDevice.DeviceTypeId)
            {
                case "MoldedCaseCircuitBreakers3Va":
                    return CreateScript3VaConfigurator(metaInfos);
                case "SiriusActConfigurator":
                    return CreateScriptSiriusActConfigurator(metaInfos);
                default:
                    string ret;
                    // Any other device type takes its template straight from the resource table,
                    // with no saved/first-time variant; an unlisted type yields an empty string,
                    // which makes GetConfiguratorContent return null.
                    if (!Constants.DeviceTypeResources.TryGetValue(metaInfos.CurrentDevice.DeviceTypeId, out ret))
                    {
                        return string.Empty;
                    }

                    return ret;
            }
        }

        /// <summary>
        /// provides the right  content for a sirius act device
        /// </summary>
        /// <param name="metaInfos">the informations for the product according to which the script should created.</param>
        /// <returns>a a javascript html content like '{shared_data['MLFB']}' </returns>
        private static string CreateScriptSiriusActConfigurator(MallProductsBrowserMetaInfos metaInfos)
        {
            // The saved template is used only when mlfb, saved data and completion flag are all
            // present; otherwise the first-time template is shown.
            if (metaInfos.IsConfigSaved)
            {
                return MallProductsResources.SiriusActHtml;
            }

            return MallProductsResources.SiriusActHtmlFirst;
        }

        /// <summary>
        /// provides the right  content for a 3Va device
        /// </summary>
        /// <param name="metaInfos">the informations for the product according to which the script should created.</param>
        /// <returns>a a javascript html content like '{shared_data['MLFB']}' </returns>
        private static string CreateScript3VaConfigurator(MallProductsBrowserMetaInfos metaInfos)
        {
            if (metaInfos.IsConfigSaved)
            {
                return MallProductsResources.PowerdistributionHtml;
            }

            return MallProductsResources.PowerdistributionHtmlFirst;
        }

        /// <summary>
        /// provides the right javascript content for a drive or a motor.
        /// </summary>
        /// <param name="metaInfos">the informations for the product according to which the script should created.</param>
        /// <returns> a a javascript html content like '{shared_data['MLFB']}'</returns>
        private static string CreateScriptDtConfigurator(MallProductsBrowserMetaInfos metaInfos)
        {
            // A saved drive or motor reopens its existing configuration; otherwise a new
            // configuration starts from the kmat.
            return metaInfos.IsConfigSaved ? MallProductsResources.ExistingDriveHtml : MallProductsResources.NewDriveFromKmatHtml;
        }

        /// <summary>
        /// Extracts the complete status from the decoded dt result data.
        /// </summary>
        /// <param name="decodedData">the dt result/configuration data.</param>
        /// <returns>if the user data are complete</returns>
        private static bool ExtractIsComplete(XElement decodedData)
        {
            // Only the exact status text "complete" counts as completed; any other value or a
            // missing status gives false.
            return DtResultHelper.FilteDtStatus(decodedData) == "complete";
        }

        /// <summary>
        /// Extracts the Kmat from the decoded dt result data.
        /// </summary>
        /// <param name="decodedData">the dt result/configuration data.</param>
        /// <returns>the kmat of the configuration</returns>
        private static string ExtractKmat(XElement decodedData)
        {
            return DtResultHelper.FilterKmat(decodedData);
        }

        /// <summary>
        /// extracts the mlfbs from the decoded dt result data.
        /// </summary>
        /// <param name="decodedData">the dt result/configuration data.</param>
        /// <returns>all mlfbs (if available) else nothing.</returns>
        private static IEnumerable<DtMlfb> ExtractMlfbs(XElement decodedData)
        {
            // A null input gives an empty list rather than null, so callers can always enumerate
            // the result.
            var extractedData = new List<DtMlfb>();
            if (decodedData == null)
            {
                return extractedData;
            }

            var mlfbsData = DtResultHelper.FilterMlfbsDatas(decodedData);
            foreach (var mlfbs in mlfbsData)
            {
                // Only the first mlfb of each block is used, and blocks without one are skipped
                // entirely.
                var mlfb = DtResultHelper.FilterMlfbs(mlfbs).FirstOrDefault();
                if (string.IsNullOrEmpty(mlfb))
                {
                    continue;
                }

                var userInputs = DtResultHelper.FilterEcRowsData(mlfbs);
                var zOptions = DtResultHelper.FilterZOptions(mlfbs);
                extractedData.Add(new DtMlfb { Mlfb = mlfb, UserInputs = userInputs, ZOptions = zOptions });
            }

            return extractedData;
        }

        /// <summary>
        /// extracts the zip save data from the decoded dt result data.
        /// </summary>
        /// <param name="decodedData">the dt result/configuration data.</param>
        /// <returns>all zip save data (if available) else nothing.</returns>
        private static string ExtractZip(XElement decodedData)
        {
            return DtResultHelper.FilterSaveData(decodedData);
        }

        /// <summary>
        /// Returns null for an empty response, for zero or several config elements, or when the
        /// element cannot be converted; callers must handle null.
        /// </summary>
        public static DtConfigurationResultArgument FilterConfiguratorResult(string configuratorResponse)
        {
            if (string.IsNullOrEmpty(configuratorResponse))
            {
                return null;
            }
            // The lazy match stops at the first closing tag, so each config element is matched
            // separately; more than one match is rejected rather than picking one.
            var configElementRegex = Regex.Matches(configuratorResponse, @"<ns1:config[\s\S]*?</ns1:config>", RegexOptions.RightToLeft);
            if (configElementRegex.Count != 1)
            {
                return null;
            }

            var configElementString = configElementRegex[0];
            var configElement = DtResultHelper.ConvertTo(configElementString.Value, true);
            if (configElement == null)
            {
                return null;
            }

            var savedData = ExtractZip(configElement);
            var mlfbs = ExtractMlfbs(configElement);
            var isCompleted = ExtractIsComplete(configElement);
            var kmat = ExtractKmat(configElement);
            return new DtConfigurationResultArgument { ExtractedSaveData = savedData, ExtractedMlfbs = mlfbs, IsCompleted = isCompleted, Kmat = kmat };
        }
        /// <summary>
        /// The kmat is passed in because it is not read from the list response, and IsCompleted is
        /// always true for list results.
        /// </summary>
        public static DtConfigurationResultArgument FilterListConfiguratorResult(string configuratorResponse, string kmat)
        {
            if (string.IsNullOrEmpty(configuratorResponse))
            {
                return null;
            }

            // Exactly one list element must be present; none or several give null.
            var configElementRegex = Regex.Matches(configuratorResponse, @"<list[\s\S]*?</list>", RegexOptions.RightToLeft);

            if (configElementRegex.Count != 1)
            {
                return null;
            }

            var configElementString = configElementRegex[0];
            var configElement = DtResultHelper.ConvertTo(configElementString.Value, true);

            if (configElement == null)
            {
                return null;
            }

            // Namespaces are removed so the later lookups by local names such as "position" and
            // "entry" match.
            var configElementWithoutNS = DtResultHelper.StripNS(configElement);
            if (configElementWithoutNS == null)
            {
                return null;
            }
            var savedData = ExtractZip(configElementWithoutNS);
            var mlfbs = ExtractListMlfbs(configElementWithoutNS);

            return new DtConfigurationResultArgument { ExtractedSaveData = savedData, ExtractedMlfbs = mlfbs, IsCompleted = true, Kmat = kmat };

        }

        private static IEnumerable<DtMlfb> ExtractListMlfbs(XElement decodedData)
        {
            var extractedData = new List<DtMlfb>();

            if (decodedData == null)
            {
                return extractedData;
            }
            var positions = DtResultHelper.GetDescendantsAndSelf(decodedData, "position");
            // Counter for the group letter: position 1 gives 'A' (1 + 64 = 65), position 2 gives
            // 'B'; beyond 26 positions the characters leave the letter range.
            int count = 1;
            foreach (var position in positions)
            {
                var entries = DtResultHelper.GetDescendantsAndSelf(position, "entry");
                foreach (var entry in entries)
                {
                    var result = DtResultHelper.FilterListMlfbAndQuantity(entry);
                    if (result == null)
                    {
                        // Entries without an mlfb and quantity are skipped, but the position still
                        // advances the group counter.
                        continue;
                    }
                    var zOptions = DtResultHelper.FilterCinAndZOptions(entry);
                    var id = DtResultHelper.FilterId(position);
                    if (zOptions != null)
                    {
                        // An entry with options gets "-Z" appended to its mlfb, with the option
                        // and its input as single-item lists.
                        var userInputs = Enumerable.Repeat(zOptions.Item2, 1);
                        var resultZOption = Enumerable.Repeat(zOptions.Item1, 1);
                        extractedData.Add(new DtMlfb
                        {
                            Mlfb = result.Item1 + "-Z",
                            Quantity = result.Item2,
                            UserInputs = userInputs,
                            ZOptions = resultZOption,
                            MallGroup = ((char)(count + 64)).ToString(),
                            Id = string.IsNullOrEmpty(id) ? string.Empty : id
                        });
                    }
                    else
                    {
                        extractedData.Add(new DtMlfb
                        {
                            Mlfb = result.Item1,
                            Quantity = result.Item2,
                            MallGroup = ((char)(count + 64)).ToString(),
                            Id = string.IsNullOrEmpty(id) ? string.Empty : id
                        });
                    }

                }
                // All entries of one position share the same group letter and id.
                count++;
            }
            return extractedData;
        }

        /// <summary>
        /// Provides the localized text for the article number.
        /// </summary>
        /// <param name="articleNumber">the article number of the article (for 'mlfbs' a mlfb).</param>
        /// <param name="articleType">the type of the article (MASTER/ ACCESSORY).</param>
        /// <param name="deviceType">the device type.</param>
        /// <param name="textProvider">the text provider to get text informations.</param>
        /// <returns>the article text of the articleNumber or the specified default text depending on the device type (fallback article number).</returns>
        public static string GetArticleText(string articleNumber, string articleType, string deviceType, ITextProvider<string> textProvider)
        {
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }
            if (string.IsNullOrEmpty(articleType))
            {
                throw new ArgumentNullException("articleType");
            }
            if (string.IsNullOrEmpty(deviceType))
            {
                throw new ArgumentNullException("deviceType");
            }
            if (textProvider == null)
            {
                throw new ArgumentNullException("textProvider");
            }

            // The text provider is taken to return the key itself when no text exists, so an
            // unchanged result means fall back to the device type default text.
            var text = textProvider.GetText(articleNumber);
            if (text != articleNumber)
            {
                return text;
            }

            string languageKey;
            Constants.DeviceTypeDefaultText.TryGetValue(deviceType, out languageKey);
            if (string.IsNullOrEmpty(languageKey))
            {
                // A device type without a default text entry is an error here, unlike
                // CreateBrowserScript, which returns empty.
                throw new MallProductsConfiguratorException(string.Format("unknown device type (Parameter 'deviceType' ='{0}')", deviceType));
            }

            // Accessories use the default key with ".Accessory" appended, e.g. "X" becomes
            // "X.Accessory"; the comparison is case-sensitive.
            if (articleType == "Accessory")
            {
                languageKey += DefaultTextExtension;
            }

            return textProvider.GetText(languageKey);
        }

        /// <summary>
        /// Returns null when the device type has no template; IsValid throws instead of returning
        /// false when a url is missing. cultureInfo must not be null.
        /// </summary>
        public static string GetConfiguratorContent(MallProductsBrowserMetaInfos metaInfos, CultureInfo cultureInfo)
        {
            if (metaInfos == null)
            {
                throw new ArgumentNullException("metaInfos");
            }

            if (!metaInfos.IsValid())
            {
                throw new ArgumentException(string.Format("the parameter '{0}' is not valid", "metaInfos"), "metaInfos");
            }

            var mallContent = CreateBrowserScript(metaInfos);
            if (string.IsNullOrEmpty(mallContent))
            {
                return null;
            }

            mallContent = mallContent.Replace(ContentConstants.Kmat, metaInfos.DeviceKmat);
            // Both the region and the language placeholder receive the two-letter language name.
            mallContent = mallContent.Replace(ContentConstants.RegionCode, cultureInfo.TwoLetterISOLanguageName);
            mallContent = mallContent.Replace(ContentConstants.LanguageCode, cultureInfo.TwoLetterISOLanguageName);
            mallContent = mallContent.Replace(ContentConstants.BaseUrl, metaInfos.BaseUrl);
            mallContent = mallContent.Replace(ContentConstants.HookUrl, metaInfos.HookUrl);
            mallContent = mallContent.Replace(ContentConstants.ErrorHookUrl, metaInfos.ErrorHookUrl);

            //check if it is initialized configuration
            if (metaInfos.MlfbProperty != null && metaInfos.SavedDataProperty != null)
            {
                // With saved data the configuration is restored from it, and the mlfb placeholder
                // is left unreplaced.
                mallContent = mallContent.Replace(ContentConstants.Savedata, metaInfos.SavedDataProperty.ToString());
            }
            else
            {
                if (metaInfos.MlfbProperty != null)
                {
                    char[] chars = { ':', '-' };
                    // Colons and dashes are removed from the mlfb, and "#" is appended to form the
                    // direct input value.
                    var value = StringExtension.RemoveChars(metaInfos.MlfbProperty.ToString(), chars);
                    mallContent = mallContent.Replace(ContentConstants.DirectInputCollection, value + "#");
                }
                else
                {
                    // Without a master mlfb the direct input defaults to "3VA2#".
                    mallContent = mallContent.Replace(ContentConstants.DirectInputCollection, "3VA2#");

                }

            }
            return mallContent;
        }

        /// <summary>
        /// provides the localized device type specific text
        /// </summary>
        /// <param name="deviceTypeTextId">the dictionary of mlfb accessory and deviceTypeTextId</param>
        /// <param name="textProvider">the textProvider of the application</param>
        /// <param name="device">the configured Device</param>
        /// <returns>the localized text or an empty string if the device type is unknown</returns>
        public static string GetDeviceTypeSpecificText(IReadOnlyDictionary<string, string> deviceTypeTextId, ITextProvider<string> textProvider,
                                                     Device device)
        {
            // An unknown device type gives an empty string rather than an exception.
            if (!deviceTypeTextId.ContainsKey(device.DeviceTypeId))
            {
                return string.Empty;
            }
            var id = deviceTypeTextId[device.DeviceTypeId];
            return textProvider.GetText(id);
        }


        /// <summary>
        /// provides some meta informations about the product. These informations are used for the browser content and for  challenge and response.
        /// </summary>
        /// <param name="productService">the product service to provide informations about the products.</param>
        /// <param name="device">the device in which the mall content is configured.</param>
        /// <param name="masterArticle">the master article.</param>
        /// <returns>some meta informations about the product.</returns>
        public static MallProductsBrowserMetaInfos GetMetaInfos(IProductService productService, Device device, Article masterArticle)
        {
            if (productService == null)
            {
                throw new ArgumentNullException("productService");
            }

            // The object cast makes this a reference check, bypassing any == operator that Device
            // might define.
            if (null == (object)device)
            {
                throw new ArgumentNullException("device");
            }

            string articleKmat;
            // Device types without a kmat entry yield null, so this helper serves only types
            // listed in DeviceTypeKmat.
            Constants.DeviceTypeKmat.TryGetValue(device.DeviceTypeId, out articleKmat);

            if (string.IsNullOrEmpty(articleKmat))
            {
                return null;
            }
            // A "Kmat" property on the device overrides the device type's default kmat. BaseUrl
            // and the hook urls are not set here and must be added before IsValid is called.
            return new MallProductsBrowserMetaInfos
            {
                DeviceKmat = device.GetProperty("Kmat") == null ? articleKmat : device.GetProperty("Kmat").ToString(),
                MlfbProperty = masterArticle == null ? null : masterArticle.Mlfb,
                SavedDataProperty = device.GetProperty("DtSavedData"),
                IsCompletedProperty = device.GetProperty("IsDtCompleted"),
                CurrentDevice = device
            };
        }



        #endregion methods

        #region nested types

        /// <summary>
        /// Placeholder tokens in the html templates; each is replaced with a plain string Replace,
        /// so every occurrence is substituted.
        /// </summary>
        private struct ContentConstants
        {
            /// <summary>
            /// the base url for the challenge and response
            /// </summary>
            public const string BaseUrl = "{baseUrl}";

            /// <summary>
            /// the kmat for the device type
            /// </summary>
            public const string Kmat = "{kmat}";

            /// <summary>
            /// the language value for the script
            /// </summary>
            public const string LanguageCode = "{language}";

            /// <summary>
            /// the region value for the script
            /// </summary>
            public const string RegionCode = "{region}";

            //direct input strings for 3VA product

            public const string DirectInputCollection = "{mlfb}";

            /// <summary>
            /// the savedata value which the browser has to display
            /// </summary>
            public const string Savedata = "{savedata}";

            /// <summary>
            /// the url the configurator calls on completion
            /// </summary>
            public const string HookUrl = "{hookUrl}";

            /// <summary>
            /// the url the configurator calls on error
            /// </summary>
            public const string ErrorHookUrl = "{errorHookUrl}";
        }

        #endregion nested types
    }
}
