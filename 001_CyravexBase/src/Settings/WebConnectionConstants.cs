using System;
using System.Configuration;
using Cyravex.Base.Text;

namespace Cyravex.Base.Settings
{
    /// <summary>
    /// Web service root addresses chosen by the configured connection code.
    /// </summary>
    public static class WebConnectionConstants
    {
        private const string Cyravex = "http://203.0.113.20";
        private const string CyravexLocalhost = "http://localhost:56973";
        private const string SiemensFreeze = "https://shopfreeze.vendor.example";
        private const string SiemensStage = "https://shopstage.vendor.example";
        private const string SiemensLive = "https://shop.vendor.example";
        private const string TstCloudCyravex = "TstWeb";
        private const string TstCloudCyravexFreeze = "TstWebFreeze";
        private const string TstCloudSiemens = "spice/TSTWeb";
        private static readonly string ServerTest = ConfigurationManager.AppSettings["ServerTestUrl"] ?? " https://shop.vendor.example/shop/servertest/";

        /// <summary>
        ///     Gets the path to the root folder of all web services.
        /// </summary>
        /// <param name="preferSiemensEnvironment">
        ///     A value indicating whether to prefer the siemens environment regardless of the
        ///     configuration
        /// </param>
        /// <param name="isHttps">A value indicating whether the URL is given with the https scheme.</param>
        /// <returns>The server URL</returns>
        public static string GetRootUrlPath(bool preferSiemensEnvironment = false, bool isHttps = false)
        {
            var code = ConfigurationHelper.ConnectionCode;
            string result;

            // Unknown codes fall through to the live shop address.
            switch (code)
            {
                case "45624139":
                default:
                    result = SiemensLive;
                    break;
                case "45456723":
                    result = SiemensStage;
                    break;
                case "45564323":
                    result = SiemensFreeze;
                    break;
                case "19823697":
                    result = Cyravex;
                    break;
                case "19773659":
                    result = CyravexLocalhost;
                    break;
            }

            // When the vendor environment is preferred, any non-vendor result is replaced by the
            // live address.
            if (preferSiemensEnvironment && !IsSiemensEnvironment(result))
            {
                return SiemensLive;
            }

            // The local server (the web stand-in on this machine) answers plain http only.
            if (isHttps && result != CyravexLocalhost && result.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                return "https://" + result.Substring("http://".Length);
            }

            return result;
        }

        /// <summary>
        ///     Gets the environment the configured connection code selects; unknown codes select
        ///     the live environment, as in <see cref="GetRootUrlPath"/>.
        /// </summary>
        public static Web.WebConstants.Environments GetEnvironment()
        {
            switch (ConfigurationHelper.ConnectionCode)
            {
                case "45456723":
                    return Web.WebConstants.Environments.Stage;
                case "45564323":
                    return Web.WebConstants.Environments.Freeze;
                case "19823697":
                    return Web.WebConstants.Environments.Cyravex;
                case "19773659":
                    return Web.WebConstants.Environments.CyravexLocalhost;
                default:
                    return Web.WebConstants.Environments.Live;
            }
        }

        /// <summary>
        ///     Gets the server test URL.
        /// </summary>
        /// <returns>The server test url.</returns>
        public static string GetServerTestUrl()
        {
            // The value keeps its leading space.
            return $"{ServerTest}";
        }

        /// <summary>
        ///     Gets the path to the root folder of all TST cloud web services.
        /// </summary>
        /// <param name="useCyravexFreeze">
        ///     if set to <c>true</c> [use cyravex freeze].
        /// </param>
        /// <returns>
        ///     Cloud URL
        /// </returns>
        public static string GetTstCloudRootUrlPath(bool useCyravexFreeze = false)
        {
            // Adds the service path for the selected environment; the localhost root is returned
            // without a path.
            var url = GetRootUrlPath();

            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("Siemens url path is not set");
            }

            switch (url)
            {
                case SiemensFreeze:
                case SiemensStage:
                case SiemensLive:
                    return $"{url}/{TstCloudSiemens}";
                case CyravexLocalhost:

                    return url;
                case Cyravex:
                    // The flag only affects the Cyravex host; the other hosts ignore it.
                    return $"{url}/{(useCyravexFreeze ? TstCloudCyravexFreeze : TstCloudCyravex)}";
                default:
                    // The default is not reached while GetRootUrlPath only returns the listed
                    // addresses.
                    return null;
            }
        }

        /// <summary>
        ///     Determines whether the url defines a siemens environment
        /// </summary>
        /// <param name="url">The url.</param>
        /// <returns>
        ///     <c>true</c> if is a siemens environment; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSiemensEnvironment(string url)
        {
            // Matching is by prefix, so any path below one of the three vendor hosts also counts.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(nameof(url));
            }
            if (url.StartsWith(SiemensLive))
            {
                return true;
            }
            if (url.StartsWith(SiemensStage))
            {
                return true;
            }
            if (url.StartsWith(SiemensFreeze))
            {
                return true;
            }
            return false;
        }
    }
}
