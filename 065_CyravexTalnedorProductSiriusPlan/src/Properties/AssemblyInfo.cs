using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.SiriusPlantConfigurator.Tests")]
