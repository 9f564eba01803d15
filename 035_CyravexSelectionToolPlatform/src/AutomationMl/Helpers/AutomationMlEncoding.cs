using System.Linq;
using System.Xml;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
    /// <summary>
    /// Makes texts fit to be written as names into the AutomationML file.
    /// </summary>
    internal static class AutomationMlEncoding
    {
        /// <summary>
        /// Drops every character that an XML document cannot hold and trims the ends, e.g. a text
        /// with a control character "DI 16x\u0001" gives "DI 16x". Null stays null.
        /// </summary>
        public static string FilterModuleName(string moduleName)
        {
            if (moduleName == null)
            {
                return null;
            }

            return new string(moduleName.Where(XmlConvert.IsXmlChar).ToArray()).Trim();
        }
    }
}
