using System.Runtime.CompilerServices;

// The tests load and save the model through the persistence manager, which is internal.
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Product.SiriusConfigurator.Tests")]
