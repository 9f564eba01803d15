/*
 * An empty interface: it declares no members, so implementing it requires nothing.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public interface IProvideVisibility
    {
    }
}
