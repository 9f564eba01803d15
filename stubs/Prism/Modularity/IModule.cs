// Stand-in for Prism 5's IModule (not served by any registry): a module the bootstrapper builds from the
// container and initializes.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
