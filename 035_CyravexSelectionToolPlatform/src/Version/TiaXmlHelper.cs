using System.Xml.Linq;

namespace Cyravex.SelectionTool.Platform.Version
{
    /// <summary>
    /// Reads the version facts of a .tia file.
    /// </summary>
    public static class TiaXmlHelper
    {
        /// <summary>
        /// The selection tool version written as the Version attribute of the root element (files
        /// since version 201610); null for older files, which do not carry it there.
        /// </summary>
        public static string GetVersion(XElement rootElement)
        {
            return rootElement?.Attribute(Xml.Attributes.Version)?.Value;
        }
    }
}
