/*
 * Supplies the base migration service with the path of its mapping XML, built from the "data"
 * folder beside the entry assembly plus the relative file path.
 */
using System.IO;
using Cyravex.Reflection;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
	public class StandardTo25MmMigrationXmlService : MigrationXmlServiceBase, IStandardTo25MmMigrationService
	{
		public const string MigrationXmlFilePath = @"Other\StandardTo25MM.xml";

		private static string GetDataDirectoryPathForApplicationInstance()
		{
			var entryAssembly = AssemblyHelper.GetEntryAssembly();
			return Path.Combine(Path.GetDirectoryName(entryAssembly.Location), @"data\");
		}

		protected override string GetPathToMappingXml()
		{
			// Plain concatenation works because the directory path ends in a backslash, giving
			// <exeDir>\data\Other\StandardTo25MM.xml.
			return GetDataDirectoryPathForApplicationInstance() + MigrationXmlFilePath;
		}
	}
}
