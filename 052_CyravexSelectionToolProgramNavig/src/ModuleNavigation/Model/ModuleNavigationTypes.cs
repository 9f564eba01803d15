/*
 * Seven navigation type names as string constants. Each uses nameof, so every value equals its own
 * identifier; for example, Cart is "Cart".
 */
namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.Model
{
    public struct ModuleNavigationTypes
    {
        public const string Cart = nameof(Cart);
        public const string NewDevice = nameof(NewDevice);
        public const string AllDevices = nameof(AllDevices);
        public const string Solution = nameof(Solution);
        public const string ProductSearch = nameof(ProductSearch);
        public const string Options = nameof(Options);
        public const string PortalStart = nameof(PortalStart);
    }
}
