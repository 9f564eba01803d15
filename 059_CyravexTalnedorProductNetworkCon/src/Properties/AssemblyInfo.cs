using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.NetworkConfigurator2.Tests")]
