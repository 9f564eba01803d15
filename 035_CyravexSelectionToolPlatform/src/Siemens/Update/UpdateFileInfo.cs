/*
 * Describes one file of an update package with its size and the action to take on it. It is built
 * either from a file on disk or from serialized data.
 */
using Cyravex.IO;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    [DebuggerDisplay("Name={Name}, Size={Size}, Path={Path}")]
    public class UpdateFileInfo : Cyravex.IO.FileInfo
    {
        public UpdateFileInfo()
        {
        }

        public UpdateFileInfo(System.IO.FileInfo fileInfo)
        {
            // A new key is generated on each construction, so two infos made for the same file get
            // different ids.
            Id = KeyGenerator.GenerateKey();
            Path = fileInfo.FullName;
            Name = fileInfo.Name;
            LastWriteTime = fileInfo.LastWriteTime;
            Platform = FilePlatforms.Any;
            // Convert.ToInt32 throws OverflowException for files longer than int.MaxValue bytes.
            Size = Convert.ToInt32(fileInfo.Length);
        }

        protected UpdateFileInfo(SerializationInfo info)
            : base(info)
        {
            Size = info.GetInt32("Size");
            FileAction = (FileActions) info.GetValue("FileAction", typeof (FileActions));
        }

        [XmlAttribute("Size")]
        public int Size { get; set; }

        [XmlAttribute("FileAction")]
        public FileActions FileAction { get; set; }
    }
}
