/*
 * Turns property grid items into printable groups, one per topic, each holding localized setting
 * names and value texts. All texts come from the text component. A value is looked up first under
 * a topic-qualified id and then under the raw value.
 */
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.PropertyGrid;
using Cyravex.Base.Text;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.SelectionTool.Printing
{
    public static class PrintHelper
    {
        public static IEnumerable<DevicePropertiesPrintObject> ConvertDeviceProperties(IList<PropertyGridItem> deviceProperties, ITextAppComponent textAppComponent)
        {
            var propertyGroups = new List<DevicePropertiesPrintObject>();

            // GroupBy keeps topics in order of first appearance and keeps items in input order
            // within a topic. A null Topic forms its own group, titled with an empty string.
            foreach (var topicGroup in deviceProperties.GroupBy(item => item.Topic))
            {
                var printObject = new DevicePropertiesPrintObject();
                var title = GetText(topicGroup.Key, textAppComponent);
                printObject.Title = title;

                foreach (var item in topicGroup)
                {
                    var settingsName = GetText(item.SettingName, textAppComponent);
                    var settingValue = GetPropertyValueText(item, textAppComponent);

                    printObject.AddPrintObject(settingsName, settingValue);
                }

                propertyGroups.Add(printObject);
            }
            return propertyGroups;
        }


        private static string GetPropertyValueText(PropertyGridItem propertyGridItem, ITextAppComponent textAppComponent)
        {
            if (propertyGridItem.CurrentValue == null)
            {
                return string.Empty;
            }

            // Example: topic "Color" with value "Red" tries "Color.Red" first. A returned text
            // equal to the id is treated as not found, and the raw value is looked up instead.
            var id = propertyGridItem.Topic + "." + propertyGridItem.CurrentValue;
            var val = textAppComponent.GetText(id);

            if (val != id)
            {
                return val;
            }

            return textAppComponent.GetText(propertyGridItem.CurrentValue);
        }

        private static string GetText(string id, ITextAppComponent textAppComponent)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            return textAppComponent.GetText(id);
        }
    }
}
