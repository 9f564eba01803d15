using System.Configuration;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Properties
{
    /// <summary>
    /// Exports settings into an XML document and imports them from one: a "Setting" element per
    /// setting, named by its "Name" attribute and holding its serialized value.
    /// </summary>
    public static class SettingsExtensions
    {
        public static XDocument GetSettings(this ApplicationSettingsBase settings)
        {
            var root = new XElement("Settings");
            foreach (var property in settings.Properties.Cast<SettingsProperty>().OrderBy(property => property.Name))
            {
                var value = new SettingsPropertyValue(property) { PropertyValue = settings[property.Name] };
                root.Add(new XElement("Setting", new XAttribute("Name", property.Name), value.SerializedValue as string));
            }

            return new XDocument(root);
        }

        /// <summary>
        /// A setting the document names but the settings do not know is skipped.
        /// </summary>
        public static void SetSettings(this ApplicationSettingsBase settings, XDocument settingsContent)
        {
            foreach (var element in settingsContent.Root.Elements("Setting"))
            {
                var property = settings.Properties[(string)element.Attribute("Name")];
                if (property != null)
                {
                    settings[property.Name] = new SettingsPropertyValue(property) { SerializedValue = element.Value }.PropertyValue;
                }
            }
        }
    }
}
