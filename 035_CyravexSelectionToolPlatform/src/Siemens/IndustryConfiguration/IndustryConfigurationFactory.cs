/*
 * Creates the industry configuration element objects, with each method setting only the values
 * passed in. Optional arguments default to null or to the enum's default value. Since the element
 * classes mostly leave empty text attributes out when writing, an omitted argument usually means
 * an omitted attribute.
 */
using static Cyravex.Base.SelectionTool.Services.IndustryConfigurationValues;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    public class IndustryConfigurationFactory
    {
        /// <summary>
        /// configuratorName defaults to null and replaces the value set by BusinessElement's
        /// constructor, so it must be passed to keep that attribute. ConfigurationStatus is not set
        /// here, so it is written as complete.
        /// </summary>
        public BusinessElement CreateBusinessElement(CheckStates checkStatus = default(CheckStates), string configuratorName = null, string configuratorVersion = null, string xmlVersion = null)
        {
            return new BusinessElement
                {
                    CheckStatus = checkStatus,
                    ConfiguratorName = configuratorName,
                    ConfiguratorVersion = configuratorVersion,
                    XmlVersion = xmlVersion
                };
        }

        /// <summary>
        /// Static, unlike the other methods. action defaults to the enum's zero value and is always
        /// written.
        /// </summary>
        public static CallerElement CreateCallerElement(Caller.AttributeValues.ActionTypes action = default(Caller.AttributeValues.ActionTypes), string language = null, string name = null, string version = null, string xmlVersion = null)
        {
            return new CallerElement
                {
                    Action = action,
                    Language = language,
                    Name = name,
                    Version = version,
                    XmlVersion = xmlVersion
                };
        }

        /// <summary>
        /// Quantity stays a string here; ComponentElement writes it as given.
        /// </summary>
        public ComponentElement CreateComponentElement(string description = null, string orderNo = null, string quantity = null)
        {
            return new ComponentElement
                {
                    Description = description,
                    OrderNo = orderNo,
                    Quantity = quantity
                };
        }

        public ComponentGroupElement CreateComponentGroupElement(string description)
        {
            return new ComponentGroupElement
                {
                    Description = description
                };
        }

        public IndustryConfigurationElement CreateIndustryConfigurationElement()
        {
            return new IndustryConfigurationElement();
        }

        public PrivateElement CreatePrivateElement(SaveDataElement saveDataElement)
        {
            return new PrivateElement(saveDataElement);
        }

        public PropertyElement CreatePropertyElement(string key, string value)
        {
            return new PropertyElement(key, value);
        }

        public PublicElement CreatePublicElement()
        {
            return new PublicElement();
        }
    }
}
