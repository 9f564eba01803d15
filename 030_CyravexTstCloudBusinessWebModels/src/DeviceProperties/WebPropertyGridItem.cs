/*
 * Turns a property-grid setting into a flat, serializable item for the web client. The value comes
 * from either an article's or a device's Properties dictionary. Both converters copy the shared
 * fields first, translating description, name and topic through the text provider. They then
 * branch on ValueType to fill the field that suits the editor kind: boolean, string, list choices,
 * numeric range or hyperlinks. A key missing from Properties falls back to the setting's
 * DefaultValue in most branches. Numbers are parsed with invariant culture so the result does not
 * depend on the server's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.PropertyGrid;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Article = Cyravex.Business.SelectionTool.Model.Article;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.DeviceProperties
{
    [DataContract]
    public class WebPropertyGridItem
    {
        [DataMember(Name = "currentBooleanValue")]
        public bool CurrentBooleanValue { get; set; }

        [DataMember(Name = "currentNumericValue")]
        public double? CurrentNumericValue { get; set; }

        [DataMember(Name = "currentStringValue")]
        public string CurrentStringValue { get; set; }

        [DataMember(Name = "decimalPlace")]
        public int DecimalPlace { get; set; }

        [DataMember(Name = "defaultValue")]
        public string DefaultValue { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }

        [DataMember(Name = "hyperLinks")] 
        public IList<Tuple<string, string>> HyperLinks { get; set; }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }

        [DataMember(Name = "max")]
        public string Max { get; set; }

        [DataMember(Name = "min")]
        public string Min { get; set; }

        [DataMember(Name = "possibleValues")]
        public Dictionary<string, string> PossibleValues { get; set; }

        [DataMember(Name = "settingName")]
        public string SettingName { get; set; }

        [DataMember(Name = "slotPositionInRack")]
        public int SlotPositionInRack { get; set; }

        [DataMember(Name = "stepSize")]
        public double StepSize { get; set; }

        [DataMember(Name = "temporaryValue")]
        public string TemporaryValue { get; set; }

        [DataMember(Name = "topic")]
        public string Topic { get; set; }

        [DataMember(Name = "valueType")]
        public string ValueType { get; set; }

        /// <summary>
        /// Builds the item for an article in a rack slot. The caller supplies the text provider,
        /// and slotPositionInRack is copied through unchanged.
        /// </summary>
        public static WebPropertyGridItem ConvertFromPropertyGridItemForArticle(PropertyGridItem propertyGridItem, Article article, ITextProvider<string> textProvider, int slotPositionInRack)
        {
            // LocalizedName is the SettingName run through the text provider, so the raw
            // SettingName stays available as the lookup key into Properties.
            var item = new WebPropertyGridItem
            {
                Description = textProvider.GetText(propertyGridItem.Description),
                DefaultValue = propertyGridItem.DefaultValue,
                ValueType = propertyGridItem.ValueType,
                Enabled = propertyGridItem.Enabled,
                SettingName = propertyGridItem.SettingName,
                LocalizedName = textProvider.GetText(propertyGridItem.SettingName),
                Topic = textProvider.GetText(propertyGridItem.Topic),
                SlotPositionInRack = slotPositionInRack
            };

            // The ValueType string picks the editor branch. Any value not listed reaches default,
            // and the item then carries only the common fields set above.
            switch (propertyGridItem.ValueType)
            {
                case "CheckBox":
                    // If the article has no entry, DefaultValue is parsed instead: "True" or
                    // "false" parse with any casing, a null string gives false, and other text
                    // makes Convert.ToBoolean throw.
                    item.CurrentBooleanValue = article.Properties.ContainsKey(propertyGridItem.SettingName) ? Convert.ToBoolean(article.Properties[propertyGridItem.SettingName]) : Convert.ToBoolean(propertyGridItem.DefaultValue);
                    break;
                case "TextBox":
                case "Text":
                    // If the key is missing, CurrentStringValue stays null and DefaultValue is not
                    // used. This differs from the other branches.
                    if (!article.Properties.ContainsKey(propertyGridItem.SettingName))
                    {
                        break;
                    }

                    // If the key is present but holds null, DefaultValue is used instead. Either
                    // string is then passed through the text provider, so stored values can be
                    // text keys.
                    item.CurrentStringValue = textProvider.GetText(article.Properties[propertyGridItem.SettingName] != null ? article.Properties[propertyGridItem.SettingName].ToString() : item.DefaultValue);
                    break;
                case "ListBox":
                case "ComboBox":
                    // ListBox and ComboBox items must really be PropertyGridComboBoxItem
                    // instances. A failed cast is reported as NullReferenceException with an
                    // explanatory message.
                    var comboBoxPropertyItem = propertyGridItem as PropertyGridComboBoxItem;
                    if (comboBoxPropertyItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridComboBoxItem");
                    }

                    if (comboBoxPropertyItem.PossibleValues != null)
                    {
                        // Reverses each entry: the Value printed as a string becomes the key, and
                        // the translated Key becomes the display text. Two entries whose values
                        // print alike make ToDictionary throw.
                        item.PossibleValues = comboBoxPropertyItem.PossibleValues.ToDictionary(k => k.Value.ToString(), v => textProvider.GetText(v.Key));
                    }

                    // The stored value is not translated here, so it can be matched against the
                    // keys of PossibleValues built above. A missing key or a null value gives
                    // DefaultValue.
                    item.CurrentStringValue = article.Properties.ContainsKey(propertyGridItem.SettingName) && article.Properties[propertyGridItem.SettingName] != null ? article.Properties[propertyGridItem.SettingName].ToString() : propertyGridItem.DefaultValue;

                    break;
                case "DataGrid":
                    // DataGrid settings cannot be converted at all, so a whole conversion fails if
                    // any item has this type.
                    throw new NotSupportedException();
                case "NumericUpDown":
                    var numericUpDownItem = propertyGridItem as PropertyGridNumericUpDownItem;
                    if (numericUpDownItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridNumericUpDownItem");
                    }

                    item.Max = numericUpDownItem.Max;
                    item.Min = numericUpDownItem.Min;
                    item.DecimalPlace = numericUpDownItem.DecimalPlace;
                    // A missing step size becomes 0 on the web item.
                    item.StepSize = numericUpDownItem.StepSize.HasValue ? numericUpDownItem.StepSize.Value : 0;
                    // If the key is present with a null value, the result is null rather than the
                    // default. Only a missing key falls back to DefaultValue, for example "2.5"
                    // becomes 2.5.
                    item.CurrentNumericValue = article.Properties.ContainsKey(propertyGridItem.SettingName) ? ConvertToNullableDouble(article.Properties[propertyGridItem.SettingName]) : ConvertToNullableDouble(propertyGridItem.DefaultValue);
                    break;
                case "TextWithHyperLink":
                    var textWithHyperLinkItem = propertyGridItem as PropertyGridTextWithHyperLinkItem;

                    if (textWithHyperLinkItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridTextWithHyperLinkItem");
                    }

                    // Both parts of every hyperlink tuple are passed through the text provider.
                    item.HyperLinks = textWithHyperLinkItem.HyperLinks.Select(hyperLink => new Tuple<string, string>(textProvider.GetText(hyperLink.Item1), textProvider.GetText(hyperLink.Item2))).ToList();
                    break;
                default:
                    break;
            }

            return item;
        }

        /// <summary>
        /// Same conversion for a device, but the text provider is taken from the service locator,
        /// and SlotPositionInRack keeps its default of 0.
        /// </summary>
        public static WebPropertyGridItem ConvertFromPropertyGridItemForDevice(PropertyGridItem propertyGridItem, Device device)
        {
            var textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            var item = new WebPropertyGridItem
            {
                Description = textProvider.GetText(propertyGridItem.Description),
                DefaultValue = propertyGridItem.DefaultValue,
                ValueType = propertyGridItem.ValueType,
                Enabled = propertyGridItem.Enabled,
                SettingName = propertyGridItem.SettingName,
                LocalizedName = textProvider.GetText(propertyGridItem.SettingName),
                Topic = textProvider.GetText(propertyGridItem.Topic)
            };

            switch (propertyGridItem.ValueType)
            {
                case "CheckBox":
                    item.CurrentBooleanValue = device.Properties.ContainsKey(propertyGridItem.SettingName) ? Convert.ToBoolean(device.Properties[propertyGridItem.SettingName]) : Convert.ToBoolean(propertyGridItem.DefaultValue);
                    break;
                case "TextBox":
                case "Text":
                    if (!device.Properties.ContainsKey(propertyGridItem.SettingName))
                    {
                        break;
                    }

                    item.CurrentStringValue = textProvider.GetText(device.Properties[propertyGridItem.SettingName] != null ? device.Properties[propertyGridItem.SettingName].ToString() : item.DefaultValue);
                    break;
                case "ListBox":
                case "ComboBox":
                    var comboBoxPropertyItem = propertyGridItem as PropertyGridComboBoxItem;
                    if (comboBoxPropertyItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridComboBoxItem");
                    }

                    // PossibleValues is turned into a dictionary the same way as for articles, so
                    // entries whose values print alike collide here as well.
                    item.PossibleValues = comboBoxPropertyItem.PossibleValues.ToDictionary(k => k.Value.ToString(), v => textProvider.GetText(v.Key));
                    item.CurrentStringValue = device.Properties.ContainsKey(propertyGridItem.SettingName)  && device.Properties[propertyGridItem.SettingName] != null ? device.Properties[propertyGridItem.SettingName].ToString() : propertyGridItem.DefaultValue;

                    break;
                case "DataGrid":
                    throw new NotSupportedException();
                case "NumericUpDown":
                    var numericUpDownItem = propertyGridItem as PropertyGridNumericUpDownItem;
                    if (numericUpDownItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridNumericUpDownItem");
                    }

                    item.Max = numericUpDownItem.Max;
                    item.Min = numericUpDownItem.Min;
                    item.DecimalPlace = numericUpDownItem.DecimalPlace;
                    item.StepSize = numericUpDownItem.StepSize.HasValue ? numericUpDownItem.StepSize.Value : 0;
                    // Keeps the same rule as the article path: a present null value gives null,
                    // and a missing key falls back to the default.
                    item.CurrentNumericValue = device.Properties.ContainsKey(propertyGridItem.SettingName) ? ConvertToNullableDouble(device.Properties[propertyGridItem.SettingName])  : ConvertToNullableDouble(propertyGridItem.DefaultValue);
                    break;
                case "TextWithHyperLink":
                    var textWithHyperLinkItem = propertyGridItem as PropertyGridTextWithHyperLinkItem;

                    if (textWithHyperLinkItem == null)
                    {
                        throw new NullReferenceException("propertyGridItem is null or cannot cast item to PropertyGridTextWithHyperLinkItem");
                    }

                    item.HyperLinks = textWithHyperLinkItem.HyperLinks.Select(hyperLink => new Tuple<string, string>(textProvider.GetText(hyperLink.Item1), textProvider.GetText(hyperLink.Item2))).ToList();
                    break;
                default:
                    break;
            }

            return item;
        }

        private static double? ConvertToNullableDouble(object value)
        {
            return value == null ? null : (double?) Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
