using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Product.NetworkConfigurator.Tests")]
