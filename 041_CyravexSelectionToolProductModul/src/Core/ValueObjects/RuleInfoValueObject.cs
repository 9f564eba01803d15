namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects
{
    /// <summary>
    /// The rule information of the current device that the configurator shows; the core hands
    /// each new value to its listeners through RuleInfoChanged.
    /// </summary>
    public class RuleInfoValueObject
    {
    }
}
