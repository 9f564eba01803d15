namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    public class Table
    {
    }
}
