using System.Runtime.CompilerServices;

// The tests build the model through the configurator factory and load it through the persistence manager, both internal.
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.IdentConfigurator.Tests")]
