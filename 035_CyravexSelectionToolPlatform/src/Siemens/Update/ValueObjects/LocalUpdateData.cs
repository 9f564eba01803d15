/*
 * Maps an XML document rooted at UpdateDatas that holds an XML file name and an update folder.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects
{
    [XmlRoot(Namespace = "", ElementName = "UpdateDatas")]
    [DebuggerDisplay("XmlFileName={XmlFileName}, UpdateFolder={UpdateFolder}")]
    public class LocalUpdateData
    {
        [XmlElement(ElementName = "XmlFileName")]
        public string XmlFileName { get; set; }

        [XmlElement(ElementName = "UpdateFolder")]
        public string UpdateFolder { get; set; }
    }
}
