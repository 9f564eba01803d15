using System.Runtime.CompilerServices;

// The tests reach the projects and options helpers, which the modules use internally.
[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Program.Modules.Tests")]
