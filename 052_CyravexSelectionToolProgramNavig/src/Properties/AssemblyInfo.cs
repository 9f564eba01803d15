using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Program.Navigation.Tests")]
