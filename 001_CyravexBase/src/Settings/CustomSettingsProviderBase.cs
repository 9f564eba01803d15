/*
 * Implements a settings provider that keeps user settings in an XML document shaped as
 * configuration/userSettings/settings. Each setting is a setting element with a name attribute, a
 * serializeAs attribute and a value child. Subclasses decide where the document is read from and
 * written to. Values are cached in a dictionary on the first GetPropertyValues call and reused
 * afterwards. SetPropertyValues updates that cache and then writes the dirty entries into a
 * freshly loaded document, while Reset and Upgrade clear the cache so the next read goes back to
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Collections.ObjectModel;

namespace Cyravex.Base.Settings
{
    public abstract class CustomSettingsProviderBase : SettingsProvider, IApplicationSettingsProvider
    {
        private readonly ObservableDictionary<string, SettingsPropertyValue> _settingsDictionary =
            new ObservableDictionary<string, SettingsPropertyValue>();

        #region Construction

        protected CustomSettingsProviderBase()
        {
            _settingsDictionary.CollectionChanged += OnSettingsDictionaryChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rewrites the value element of one setting. For Xml-serialized values, the element's
        /// whole content is replaced with the parsed serialized text, which must be one well-formed
        /// XML element or XElement.Parse throws. Other values are stored as text, and a serialized
        /// value that is null or not a string is stored as empty.
        /// </summary>
        private static void ChangeElement(XContainer settings, SettingsPropertyValue settingsPropertyValue)
        {
            XElement valueElement = GetValueElement(settings, settingsPropertyValue);

            if (settingsPropertyValue.Property.SerializeAs == SettingsSerializeAs.Xml)
            {
                valueElement.RemoveAll();
                string stringValue = String.Join(Environment.NewLine, settingsPropertyValue.SerializedValue);
                valueElement.Add(XElement.Parse(stringValue));
            }
            else
            {
                valueElement.Value = settingsPropertyValue.SerializedValue as string ?? string.Empty;
            }
        }

        /// <summary>
        /// Builds a document holding only the empty configuration/userSettings/settings chain and
        /// passes it to the subclass's Save. This is exactly the shape LoadSettingsElement accepts.
        /// </summary>
        protected void CreateEmptyConfig()
        {
            XDocument document = new XDocument();

            XDeclaration declaration = new XDeclaration("1.0", "utf-8", "true");
            XElement config = new XElement(ConfigurationTag);
            XElement user = new XElement(UserSettingsTag);
            XElement settings = new XElement(SettingsTag);

            user.Add(settings);
            config.Add(user);

            document.Add(config);
            document.Declaration = declaration;

            Save(document);
        }

        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns every cached value, not only those in the requested collection. Once the cache
        /// is filled, later calls for other properties get the values cached earlier.
        /// </summary>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context,
            SettingsPropertyCollection collection)
        {
            LoadSettings(collection);

            SettingsPropertyValueCollection result = new SettingsPropertyValueCollection();

            foreach (SettingsPropertyValue settingsPropertyValue in _settingsDictionary.Values)
            {
                result.Add(settingsPropertyValue);
            }

            return result;
        }

        /// <summary>
        /// Finds the setting element whose name attribute matches. When it is absent, the method
        /// creates it with name and serializeAs attributes, and it also adds a value child when one
        /// is missing, so ChangeElement always gets a value element to write to.
        /// </summary>
        private static XElement GetValueElement(XContainer settings, SettingsPropertyValue settingsPropertyValue)
        {
            XElement element = settings.Elements()
                .FirstOrDefault(e => e.Attribute(NameTag).Value == settingsPropertyValue.Name);

            if (element == null)
            {
                element = new XElement(SettingTag);
                element.Add(new XAttribute(NameTag, settingsPropertyValue.Name));
                element.Add(new XAttribute(SerializeAsTag, settingsPropertyValue.Property.SerializeAs));
                settings.Add(element);
            }

            XElement valueElement = element.Element(ValueTag);

            if (valueElement == null)
            {
                valueElement = new XElement(ValueTag);
                element.Add(valueElement);
            }

            return valueElement;
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(GetType().Name, config);
        }

        /// <summary>
        /// The cache is filled only when it is empty. A non-empty cache, even one filled by
        /// SetPropertyValues, skips reading storage entirely.
        /// </summary>
        private void LoadSettings(SettingsPropertyCollection collection)
        {
            if (_settingsDictionary.Any())
            {
                return;
            }


            List<XElement> documentSettingsElements = LoadSettingsElement(GetSettingsContainer()).Elements(SettingTag).ToList();

            foreach (SettingsProperty settingsProperty in collection)
            {
                SettingsPropertyValue settingsPropertyValue = new SettingsPropertyValue(settingsProperty);

                XElement settingElement = documentSettingsElements
                    .FirstOrDefault(e => e.Attribute(NameTag).Value == settingsProperty.Name);

                if (settingElement != null)
                {
                    // Xml-serialized settings take the first child element of the value element as
                    // their serialized text, and an empty value element leaves the entry unset.
                    // Other settings take the setting element's Value, which is the concatenated
                    // text of all its descendants.
                    if (settingsProperty.SerializeAs == SettingsSerializeAs.Xml)
                    {
                        XElement valueElement = settingElement.Element(ValueTag);

                        XElement innerContentElement = valueElement == null
                            ? null
                            : valueElement.Elements().FirstOrDefault();

                        if (innerContentElement != null)
                        {
                            settingsPropertyValue.SerializedValue = innerContentElement.ToString();
                        }
                    }
                    else
                    {
                        settingsPropertyValue.SerializedValue = settingElement.Value;
                    }
                }

                _settingsDictionary.Add(settingsProperty.Name, settingsPropertyValue);
            }
        }

        /// <summary>
        /// Walks configuration, then userSettings, then settings from the document root, and throws
        /// FormatException at the first missing level. A malformed file therefore makes both
        /// loading and saving fail instead of being repaired.
        /// </summary>
        private static XElement LoadSettingsElement(XContainer document)
        {
            XElement configElement = document.Element(ConfigurationTag);

            if (configElement == null)
            {
                throw new FormatException();
            }

            XElement userSettingsElement = configElement.Element(UserSettingsTag);

            if (userSettingsElement == null)
            {
                throw new FormatException();
            }

            XElement settingsElement = userSettingsElement.Element(SettingsTag);

            if (settingsElement == null)
            {
                throw new FormatException();
            }

            return settingsElement;
        }

        private void OnSettingsDictionaryChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Discards every stored value by overwriting the file with an empty document; the cache is
        /// cleared so the next load rereads the file.
        /// </summary>
        public void Reset(SettingsContext context)
        {
            CreateEmptyConfig();
            _settingsDictionary.Clear();
        }

        /// <summary>
        /// Reloads the stored document, changes only the entries marked dirty and writes the
        /// document back, so settings present in the file but absent from the cache are kept.
        /// </summary>
        private void SaveSettings()
        {
            XDocument document = GetSettingsContainer();

            XElement settings = LoadSettingsElement(document);

            foreach (SettingsPropertyValue settingsPropertyValue in _settingsDictionary.Values.Where(
                settingsPropertyValue => settingsPropertyValue.IsDirty))
            {
                ChangeElement(settings, settingsPropertyValue);
            }

            Save(document);
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // New names are added as given. For known names, only the PropertyValue is copied into
            // the cached instance, and only when the two values are not the same reference, so the
            // instance handed out by GetPropertyValues keeps its identity.
            foreach (SettingsPropertyValue settingsPropertyValue in collection)
            {
                string key = settingsPropertyValue.Name;
                if (!_settingsDictionary.ContainsKey(key))
                {
                    _settingsDictionary.Add(key, settingsPropertyValue);
                }
                else
                {
                    if (_settingsDictionary[key].PropertyValue != settingsPropertyValue.PropertyValue)
                    {
                        _settingsDictionary[key].PropertyValue = settingsPropertyValue.PropertyValue;
                    }
                }
            }

            SaveSettings();
        }

        protected abstract XDocument GetSettingsContainer();

        protected abstract void Save(XDocument document);

        /// <summary>
        /// Drops the cache and reloads the given properties from storage, which discards any values
        /// not yet saved.
        /// </summary>
        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            _settingsDictionary.Clear();

            GetPropertyValues(context, properties);
        }

        #endregion

        #region Constants

        /// <summary>
        /// These are the element and attribute names of the stored XML layout. Changing the
        /// structural ones makes existing files fail in LoadSettingsElement, and changing the
        /// others leaves stored settings unmatched by name.
        /// </summary>
        private const string UserSettingsTag = "userSettings";
        private const string SettingsTag = "settings";
        private const string SettingTag = "setting";
        private const string NameTag = "name";
        private const string SerializeAsTag = "serializeAs";
        private const string ConfigurationTag = "configuration";
        private const string ValueTag = "value";

        #endregion
    }
}
