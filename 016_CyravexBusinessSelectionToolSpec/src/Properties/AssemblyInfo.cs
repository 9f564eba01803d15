using System.Runtime.CompilerServices;

// The tests reach the sum current definitions, which the ET 200SP helper uses internally.
[assembly: InternalsVisibleTo("Cyravex.Business.SelectionTool.Specific.Tests")]
