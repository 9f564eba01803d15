/*
 * Six product family values, numbered 0 to 5 in declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum ProductFamilies
    {
        Software,
        Ipc,
        IndustrialCommunication,
        ModuleAccessories,
        IndustrialControls,
        Sirius
    }
}
