using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Base.UserSelection.Engine.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.ProductsConfigurator.Tests")]
