using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Tests")]
