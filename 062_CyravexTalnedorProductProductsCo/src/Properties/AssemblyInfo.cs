using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.ProductsConfigurator.Tests")]
