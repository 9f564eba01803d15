/*
 * Supplies the base migration service with the path of its mapping file, which is resolved
 * relative to the folder that holds the entry assembly.
 */
using System.IO;

using Cyravex.Reflection;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public class MigrationXmlService : MigrationXmlServiceBase, IDeviceMigrationService
    {
        public const string MigrationXmlFilePath = @"Other\Migration.xml";
        private static string GetDataDirectoryPathForApplicationInstance()
        {
            return Path.Combine(Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location), "data\\");
        }

        protected override string GetPathToMappingXml()
        {
            // Example: an entry assembly in folder X resolves to X\data\Other\Migration.xml.
            return GetDataDirectoryPathForApplicationInstance() + MigrationXmlFilePath;
        }
    }
}
