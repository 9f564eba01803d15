/*
 * Maps an XML document rooted at Version: the new version, the updater executable and its URL, and
 * the source archive with its checksum and full download URL.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects
{
    [XmlRoot(Namespace = "", ElementName = "Version")]
    [DebuggerDisplay("NewVersion={NewVersion}")]
    public class OnlineUpdateData
    {
        /// <summary>
        /// Several property names differ from their elements: NewVersion reads CurrentVersion,
        /// SrcFileName reads DownloadUrlSrc and SrcUrl reads FullDownloadUrlSrc.
        /// </summary>
        [XmlElement(ElementName = "CurrentVersion")]
        public string NewVersion { get; set; }

        [XmlElement(ElementName = "NewUpdaterExe")]
        public string NewUpdaterExe { get; set; }

        [XmlElement(ElementName = "DownloadUrlSrc")]
        public string SrcFileName { get; set; }

        [XmlElement(ElementName = "TstArchiveChecksum")]
        public string SrcChecksum { get; set; }

        [XmlElement(ElementName = "NewUpdaterExeUrl")]
        public string NewUpdaterExeUrl { get; set; }

        [XmlElement(ElementName = "FullDownloadUrlSrc")]
        public string SrcUrl { get; set; }
    }
}
