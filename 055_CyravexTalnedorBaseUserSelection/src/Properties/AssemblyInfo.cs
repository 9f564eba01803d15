using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Base.UserSelection.Engine.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.ProductsConfigurator.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.IdentConfigurator.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.IWlanConfigurator.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.SiriusConfigurator.Tests")]
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.TelecontrolConfigurator.Tests")]
