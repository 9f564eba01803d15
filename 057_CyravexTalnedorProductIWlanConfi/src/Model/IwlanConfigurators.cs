/*
 * Lists two configurator kinds, numbered 0 and 1 by default.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model
{
    internal enum IwlanConfigurators
    {
        IwlanConfigurator,
        IwlanSystemConfigurator
    }
}
