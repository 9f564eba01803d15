/*
 * Nested constant structs separate XML attribute names from attribute values; both hold the string
 * "Version", so pick by context.
 */
namespace Cyravex.SelectionTool.Platform.Version
{
    public struct Xml
    {
        public struct Attributes
        {
            public const string Type = "Type";

            public const string Version = "Version";
        }

        public struct Values
        {
            public const string Solution = "Solution";

            public const string Version = "Version";
        }
    }
}
