/*
 * Holds text keys as string constants in nested structs, whose nesting mostly repeats the dotted
 * key path, for example Application.Error.FileInUse.
 */
namespace Cyravex.Base.SelectionTool
{
    public struct ApplicationTextIds
    {
        public struct Application
        {
            public const string Self = "Application";
            public struct Error
            {
                public const string Title = "Application.Error";
                public const string FileInUse = "Application.Error.FileInUse";
            }
            public const string CalledFrom = "Application.CalledFrom";
        }
        public struct Solution
        {
            /// <summary>
            /// The value's prefix differs from the enclosing struct path, so the key cannot be
            /// built from the nesting.
            /// </summary>
            public const string DefaultName = "SGA.DefaultSolutionName";
        }
    }
}
