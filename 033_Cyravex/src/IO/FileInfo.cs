/*
 * Serializable record describing one file by identifier, name, path, platform and last write time,
 * each mapped to an XML attribute of the same name. It shares its simple name with
 * System.IO.FileInfo, so code in this namespace must qualify the framework type, as PathHelper
 * does.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Cyravex.IO
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Name={Name}, Platform={Platform}, Path={Path}")]
    public class FileInfo
    {
        public FileInfo()
        {
        }

        /// <summary>
        /// Restores the five properties from serialization data, keyed by their property names.
        /// </summary>
        protected FileInfo(System.Runtime.Serialization.SerializationInfo info)
        {
            Name = info.GetString("Name");
            Platform = (FilePlatforms) info.GetValue("Platform",typeof(FilePlatforms));
            Path = info.GetString("Path");
            Id = info.GetString("Id");
            LastWriteTime = info.GetDateTime("LastWriteTime");
        }

        [System.Xml.Serialization.XmlAttribute("Id")]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAttribute("LastWriteTime")]
        public DateTime LastWriteTime { get; set; }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttribute("Path")]
        public string Path { get; set; }

        [System.Xml.Serialization.XmlAttribute("Platform")]
        public FilePlatforms Platform { get; set; }
    }
}
