using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Cyravex.Reflection;

namespace Cyravex.SelectionTool.Platform.Version
{
    /// <summary>
    /// Brings a .tia file to the current format before it is read: the patch description (the
    /// embedded PatchDescription.xml) lists patches, each an XSLT stylesheet with the version it
    /// leads to, applied in order to files older than that version; files that keep no version
    /// on their root are older than every patch.
    /// </summary>
    public class FileVersionConverter
    {
        private readonly XElement _patchDescription;

        public FileVersionConverter(Stream patchDescription)
        {
            _patchDescription = XElement.Load(patchDescription);
        }

        /// <summary>
        /// The version the file had before patching: the Version of its root, or for files older
        /// than that the Version of the solution node; null when it has neither.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Reads the file and patches it in memory; true when a patch changed it.
        /// </summary>
        public bool Convert(string file, out XElement preProcessedFile)
        {
            preProcessedFile = XElement.Load(file);
            string rootVersion = TiaXmlHelper.GetVersion(preProcessedFile);
            Version = rootVersion ?? GetSolutionVersion(preProcessedFile);

            bool converted = false;
            foreach (XElement patch in _patchDescription.Elements("Patch"))
            {
                // A file without a version on its root is older than every patch.
                if (null != rootVersion && 0 <= AssemblyHelper.CompareVersions(rootVersion, patch.Attribute(Xml.Attributes.Version).Value))
                {
                    continue;
                }

                preProcessedFile = Transform(preProcessedFile, patch.Elements().First());
                converted = true;
            }

            return converted;
        }

        private static string GetSolutionVersion(XElement rootElement)
        {
            return rootElement.Descendants().FirstOrDefault(element => (string)element.Attribute(Xml.Attributes.Type) == Xml.Values.Solution)?.Attribute(Xml.Attributes.Version)?.Value;
        }

        private static XElement Transform(XElement file, XElement stylesheet)
        {
            var transform = new XslCompiledTransform();
            transform.Load(stylesheet.CreateReader());

            var result = new XDocument();
            using (XmlWriter writer = result.CreateWriter())
            {
                transform.Transform(file.CreateReader(), writer);
            }

            return result.Root;
        }
    }
}
