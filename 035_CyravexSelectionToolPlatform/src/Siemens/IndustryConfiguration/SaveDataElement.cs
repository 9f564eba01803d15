using System;
using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Siemens.IndustryConfiguration
{
    /// <summary>
    /// The serialized solution, written as Base64 text of the saveData element.
    /// </summary>
    public class SaveDataElement : BaseIndustryConfigurationElement
    {
        public SaveDataElement(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }

        /// <summary>
        /// Reads the bytes back from a saveData element; text that is not Base64 throws.
        /// </summary>
        public static byte[] ToData(XElement element)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }

            return Convert.FromBase64String(element.Value);
        }

        public override XElement ToXElement(bool includeNamespaceAttribute = false)
        {
            XElement element = CreateXElement(Xml.Elements.SaveData, includeNamespaceAttribute);
            if (null != Data)
            {
                element.Add(Convert.ToBase64String(Data));
            }

            return element;
        }

        public struct Xml
        {
            public struct Elements
            {
                public const string SaveData = "saveData";
            }
        }
    }
}
