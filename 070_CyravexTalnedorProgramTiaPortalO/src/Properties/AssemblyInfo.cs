using System.Runtime.CompilerServices;

// The tests run the import configurator's factory and result calculation, both internal.
[assembly: InternalsVisibleTo("Cyravex.Talnedor.Program.TiaPortalOpenness.Tests")]
