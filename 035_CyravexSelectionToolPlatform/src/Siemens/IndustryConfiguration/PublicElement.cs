using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// Public part of the business element, read by other tools; the component groups are added
    /// below it.
    /// </summary>
    public class PublicElement : BaseIndustryConfigurationElement
    {
        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            return CreateXElement(Xml.Elements.Public, includeNamespaceAttribute);
        }

        public struct Xml
        {
            public struct Elements
            {
                public const string Public = "public";
            }
        }
    }
}
