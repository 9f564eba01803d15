using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// Root element of the exchange file; the caller and business elements are added below it.
    /// </summary>
    public class IndustryConfigurationElement : BaseIndustryConfigurationElement
    {
        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            return CreateXElement(Xml.Elements.IndustryConfiguration, includeNamespaceAttribute);
        }

        public struct Xml
        {
            public struct Elements
            {
                public const string IndustryConfiguration = "industryConfiguration";
            }
        }
    }
}
