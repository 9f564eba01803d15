// Stand-in for Prism 5's ModuleInfo and InitializationMode (not served by any registry): a module's name,
// its type's assembly-qualified name and when it is initialized (the code only uses: when available, at
// start-up).
namespace Microsoft.Practices.Prism.Modularity
{
    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }
    }

    public enum InitializationMode
    {
        WhenAvailable
    }
}
