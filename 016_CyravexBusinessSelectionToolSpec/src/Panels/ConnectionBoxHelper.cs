/*
 * Holds two option name keys, one for existing connection box devices and one for compatible
 * connection box articles, both under the same main page prefix.
 */
namespace Cyravex.Business.SelectionTool.Specific.Panels
{
    public static class ConnectionBoxHelper
    {
        public const string ExistingConnectionBoxDevicesOptionName =
            "MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices";

        public const string CompatibleConnectionBoxArticlesOptionName =
            "MobilePanel2ndConfigurator.MainPage.CompatibleConnectionBoxArticles";
    }
}
