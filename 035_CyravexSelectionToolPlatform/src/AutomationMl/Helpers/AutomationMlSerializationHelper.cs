/*
 * Writes the writer-header child elements of an AutomationML export into a given XML element, one
 * method per field. Each method creates a new element named after its field and sets its value.
 * The value comes from the WriterHeader settings, the current UTC time or the entry assembly
 * version. Each new element is appended at the end of the parent, so the order of the calls sets
 * the order of the children.
 */
using System;
using System.Xml.Linq;
using Cyravex.Annotations;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
    /// <summary>
    /// Custom serialization functions for the AutomationMl export.
    /// </summary>
    internal static class AutomationMlSerializationHelper
    {
        /// <summary>
        /// Gets the writer ID (our application's name should be given here)
        /// </summary>
        /// <param name="element">Current XML element.</param>
        /// <param name="settings">The settings.</param>
        public static void AddWriterId([NotNull] XElement element, WriterHeader settings)
        {
            var id = new XElement("WriterID");
            id.SetValue(settings.Id);
            element.Add(id);
        }

        public static void AddWriterLastWriteTime([NotNull] XElement element)
        {
            // The time is taken in UTC but formatted to whole seconds with no time-zone suffix, so
            // readers cannot tell from the text that it is UTC.
            var now = DateTime.UtcNow;
            var id = new XElement("LastWritingDateTime");
            id.SetValue(now.ToString("yyyy-MM-ddTHH:mm:ss"));
            element.Add(id);
        }

        public static void AddWriterName([NotNull] XElement element, WriterHeader settings)
        {
            var id = new XElement("WriterName");
            id.SetValue(settings.Name);
            element.Add(id);
        }

        public static void AddWriterRelease([NotNull] XElement element)
        {
            var assemblyVersion = AssemblyHelper.GetEntryAssemblyVersion();

            var id = new XElement("WriterRelease");
            id.SetValue(assemblyVersion.ToString());
            element.Add(id);
        }

        public static void AddWriterVendor([NotNull] XElement element, WriterHeader settings)
        {
            var id = new XElement("WriterVendor");
            id.SetValue(settings.Vendor);
            element.Add(id);
        }

        public static void AddWriterVendorUrl([NotNull] XElement element, WriterHeader settings)
        {
            var id = new XElement("WriterVendorURL");
            id.SetValue(settings.VendorUrl);
            element.Add(id);
        }

        public static void AddWriterVersion([NotNull] XElement element)
        {
            var assemblyVersion = AssemblyHelper.GetEntryAssemblyVersion();

            var id = new XElement("WriterVersion");
            id.SetValue(assemblyVersion.Major);
            element.Add(id);
        }
    }
}
