namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects
{
    public class InformationValueObject
    {
    }
}
