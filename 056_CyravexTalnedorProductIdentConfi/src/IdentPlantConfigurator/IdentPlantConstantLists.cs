/*
 * Holds the two identification type names as one shared static array.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    internal struct IdentPlantConstantLists
    {
        public static readonly string[] IdentificationTypes = {
        		"Rfid",
        		"OpticalIdentification"
        };
    }
}
