/*
 * Tells apart three kinds of page: ident configurator, RFID and code reader pages.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    public enum IdentPageType
    {
        IdentConfiguratorPage,
        RfidPage,
        CodeReaderPage
    }
}
