/*
 * Fact that holds one Device in Object. The constructor sets it, and only this class can change it
 * afterwards.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule.Fact;

    public class DeviceMigratedFact : IObjectFact<Device>, IFact
    {
        public DeviceMigratedFact(Device device)
        {
            this.Object = device;
        }

        public Device Object { get; private set;}
    }
}
