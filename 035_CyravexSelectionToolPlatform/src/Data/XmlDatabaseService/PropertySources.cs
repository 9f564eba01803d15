/*
 * String constants identifying property sources, usable as switch cases because they are
 * compile-time constants.
 */
namespace Cyravex.SelectionTool.Platform.Data.XmlDatabaseService
{
    public struct PropertySources
    {
        public const string Cyravex = "Cyravex";

        public const string Pmd = "PMD";

        public const string Siemens = "Siemens";
    }
}
