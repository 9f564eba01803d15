
/*
 * Directory search patterns; Any is the wildcard string matching every name.
 */
namespace Cyravex.IO
{
    public struct DirectoryConstants
    {
        public struct SearchPatterns
        {
            public const string Any = "*";
        }
    }
}
