/*
 * Gives the database caches a shared way to turn XML data files from the resource service into
 * typed schema objects. A derived cache implements GetContent, which ThreadsafeCache runs once
 * under its lock, and from there calls LoadXmlSchemaFile, AddToCache and GetInterned.
 * LoadXmlSchemaFile picks the file name, adding a language suffix for the text schemas, and asks
 * the service for a reader. DeSerializeXmlDataFile then checks the schema name against its list,
 * and DeserializeProperty runs XmlSerializer and wraps any failure with the schema name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using Cyravex.Base.Services.Resources;

namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.Caches
{
    internal abstract class XmlDatabaseServiceCache<TCache> : ThreadsafeCache<TCache>
    {
        #region Fields

        /// <summary>
        /// Fixed at construction; only its two-letter language code is used, to choose the text
        /// files.
        /// </summary>
        private readonly CultureInfo _culture;
        private readonly IXmlResourceService _xmlResourceService;

        #endregion Fields

        #region Construction

        /// <exception cref="ArgumentNullException">
        /// This exception is raised if the parameters <paramref name="xmlResourceService" /> or <paramref name="culture" /> are null.
        /// </exception>
        protected XmlDatabaseServiceCache(CultureInfo culture, IXmlResourceService xmlResourceService)
        {
            // The service is checked first, so when both arguments are null the exception names
            // xmlResourceService.
            if (xmlResourceService == null)
            {
                throw new ArgumentNullException("xmlResourceService");
            }

            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            _culture = culture;
            _xmlResourceService = xmlResourceService;
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Groups values into lists by key, creating each list on the key's first occurrence and
        /// appending after that, in input order. Calling it again on the same dictionary keeps
        /// adding to the existing lists.
        /// </summary>
        protected void AddToCache<TKey, TValue>(IDictionary<TKey, IList<TValue>> cache, IEnumerable<TValue> values,
                                                Func<TValue, TKey> keySelector)
        {
            foreach (var value in values)
            {
                var key = keySelector(value);
                if (!cache.ContainsKey(key))
                {
                    cache.Add(key, new List<TValue>());
                }

                cache[key].Add(value);
            }
        }

        /// <summary>
        /// Only the listed schema names are deserialized. Any other name, such as a misspelled one,
        /// returns default(T) (null for the schema classes) without reading the reader.
        /// </summary>
        private static T DeSerializeXmlDataFile<T>(XmlReader reader, string xmlSchema)
        {
            switch (xmlSchema)
            {
                case "Articles":
                case "ArticlesDeviceTypes":
                case "ArticleImages":
                case "Catalogs":
                case "DeviceTypes":
                case "Groups":
                case "GroupTypes":
                case "GraphicAreasTypes":
                case "GraphicProperties":
                case "GraphicTemplates":
                case "GraphicTemplatesAreas":
                case "TechnicalValues":
                case "TechnicalValueUnits":
                case "TechnicalHeaderTexts":
                case "PinAssignments":
                case "PropertyKeys":
                case "NetworkInterfaces":
                case "NetworkPorts":
                case "Properties":
                case "RackInfos":
                case "SlotAssignments":
                case "SlotProperties":
                case "Substitutes":
                case "AreasAssignments":
                case "ApplicationProperties":
                case "Texts":
                case "TextsProgram":
                case "TechnicalValueTexts":
                    return DeserializeProperty<T>(reader, xmlSchema);
            }

            return default(T);
        }

        /// <summary>
        /// Builds a new XmlSerializer for T on each call. Any exception, including malformed XML or
        /// an element mismatch, is rethrown as XmlDatabaseServiceException with the schema name and
        /// the original as inner exception.
        /// </summary>
        private static T DeserializeProperty<T>(XmlReader reader, string xmlSchema)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                throw new XmlDatabaseServiceException(string.Format("Data for schema {0} is invalid!", xmlSchema), e);
            }
        }

        /// <summary>
        /// string.Intern returns one shared instance for equal strings, which lowers memory for
        /// values repeated across many entries; a null value throws ArgumentNullException.
        /// </summary>
        protected static string GetInterned(string value)
        {
            return string.Intern(value);
        }

        /// <exception cref="XmlDatabaseServiceException">
        /// This exception is raised if the parameter <paramref name="xmlSchema"/> is null or empty.
        /// </exception>
        protected T LoadXmlSchemaFile<T>(string xmlSchema)
        {
            if (string.IsNullOrEmpty(xmlSchema))
            {
                throw new XmlDatabaseServiceException("Requested XML-Schema was not given!");
            }

            XmlReader reader;
            try
            {
                // Texts, TextsProgram and TechnicalValueTexts get the two-letter language
                // appended, so en-US gives "Texts_en.xml". Every other schema uses its plain name,
                // such as "RackInfos.xml".
                switch (xmlSchema)
                {
                    case "TextsProgram":
                    case "Texts":
                        reader = _xmlResourceService.GetApplicationDataXml(string.Format("{0}_{1}.xml", xmlSchema, _culture.TwoLetterISOLanguageName));
                        break;
                    case "TechnicalValueTexts":
                        var cultureIsoLanguageName = _culture.TwoLetterISOLanguageName;
                        reader = _xmlResourceService.GetApplicationDataXml(string.Format("{0}_{1}.xml", xmlSchema, cultureIsoLanguageName));
                        break;
                    default:
                        reader = _xmlResourceService.GetApplicationDataXml(string.Format("{0}.xml", xmlSchema));
                        break;
                }
            }
            catch
            {
                throw new XmlDatabaseServiceException(string.Format("Reader for XML-Schema {0} can not initialized!", xmlSchema));
            }

            // Deserialization runs outside the try above, so its failures reach the caller as the
            // wrapped exception from DeserializeProperty.
            return DeSerializeXmlDataFile<T>(reader, xmlSchema);
        }

        #endregion Methods
    }
}
