/*
 * Supplies IPlantConfigurationBuilder instances through one factory method.
 */
namespace Cyravex.Business.SelectionTool.Specific.DeviceCreation
{
    public interface IPlantConfigurationBuilderFactory
    {
        IPlantConfigurationBuilder GetPlantConfigurationBuilder();
    }
}
