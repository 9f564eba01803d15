using System.Runtime.CompilerServices;

// The tests build the model through the factory and save it through the persistence manager, both internal.
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.IWlanConfigurator.Tests")]
