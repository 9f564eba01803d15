/*
 * Builds the private XML element of a business element and nests the saved data's own XML inside
 * it when there is saved data. The element name comes from the nested Xml constant.
 */
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// Private part of the business element; it carries the saved solution for this tool alone.
    /// </summary>
    public class PrivateElement : BaseIndustryConfigurationElement
    {
        public PrivateElement(SaveDataElement saveData)
        {
            SaveData = saveData;
        }

        public SaveDataElement SaveData { get; private set; }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.Private, includeNamespaceAttribute);
            // A null save data is allowed and gives an empty private element.
            if (null != SaveData)
            {
                element.Add(SaveData.ToXElement());
            }

            return element;
        }

        public struct Xml
        {
            public struct Elements
            {
                public const string Private = "private";
            }
        }
    }
}
