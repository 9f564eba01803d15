/*
 * Groups string constants used across the tool: application property keys, markers in the lines
 * exchanged with a separate process, catalog type codes, file extensions and file-type labels, a
 * method name and a text marker. It also defines an enum of placement locations.
 */
namespace Cyravex.Base.SelectionTool
{

    public class GlobalConstants
    {
        public struct ApplicationProperties
        {
            public const string WindowTitle = "WindowTitle";
            public const string SplashScreenTitle = "SplashScreenTitle";
            public const string LogFilePath = "LogFilePath";
            public const string IpcCapdFile = "IpcCapdFile";
            public const string XmlApplicationDataPath = "XmlApplicationDataPath";
        }

        public struct CommercialCA01
        {
            /// <summary>
            /// Each of these three values ends with an underscore followed by a literal
            /// double-quote character.
            /// </summary>
            public const string GetData = "Start_GetData_\"";
            public const string SetData = "Start_SetData_\"";
            public const string ProxyParameters = "Start_ProxyParameters_\"";
            public const string ProxyExit = "ProxyExit";
            /// <summary>
            /// ProcessManager keeps only incoming lines that begin with this prefix, and the prefix
            /// stays part of the stored signature key.
            /// </summary>
            public const string Signature = "SIG=";
            /// <summary>
            /// There is a begin/commit pair for each side. ProcessManager's completeness check and
            /// its filtered query use only the Java pair.
            /// </summary>
            public const string TransactionDotNetBegin = "NBEGIN";
            public const string TransactionDotNetCommit = "NCOMMIT";
            public const string TransactionJavaBegin = "JBEGIN";
            public const string TransactionJavaCommit = "JCOMMIT";
        }

        public struct CommercialCatalogType
        {
            public const string CA01 = "CA01"; //catalog from germany
            public const string Member = "MEMBER"; //from lcc
            public const string Guest = "GUEST"; //from lcc
        }

        public struct File
        {
            /// <summary>
            /// Each extension exists with and without a leading dot, so change both forms of a pair
            /// together.
            /// </summary>
            public const string TiaExtension = "tia";
            public const string TiaDottedExtension = ".tia";
            public const string TiaCloudExtension = "tiacloud";
            public const string TiaCloudDottedExtension = ".tiacloud";
            public const string DottedIpcChangeSetExtension = ".ipcc";
            public const string IpcChangeSetExtension = "ipcc";
        }

        public struct Methods
        {
            public const string RaiseCanExecuteChanged = "RaiseCanExecuteChanged";
        }

        /// <summary>
        /// Members take implicit values 0 through 9 in declaration order, so reordering or
        /// inserting members changes the number behind any stored or compared value.
        /// </summary>
        public enum PlacementLocations
        {
            LogicalNetworks,
            PhysicalNetworks,
            Dc24Volt,
            Logical,
            International,
            LogicalNetview,
            PhysicalNetview,
            Dc24VoltNetview,
            Logic,
            Topologic,
        }

        public struct SimaticSelectionTool
        {
            public const string DottedFileExtension = ".con";
            public const string FileExtension = "con";
            public const string FileType = "SIMATIC Selection Tool";
        }

        public struct Text
        {
            /// <summary>
            /// This is a seven-character marker, not a real line break, so text containing it must
            /// be split or replaced explicitly.
            /// </summary>
            public const string NewlineCharacter = "###;###";
        }

        public struct TiaPortal
        {
            public const string DottedFileExtension = ".aml";
            public const string FileExtension = "aml";
            public const string FileType = "AML";
        }
    }
}
