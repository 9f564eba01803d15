// Stand-in for the Common Service Locator's IServiceLocator (not served by any registry): the lookup
// ServiceLocator.Current hands out.
namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        TService GetInstance<TService>();
    }
}
