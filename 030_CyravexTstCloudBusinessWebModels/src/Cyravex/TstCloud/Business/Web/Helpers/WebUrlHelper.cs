/*
 * Builds and converts web addresses for the hosted application. Combine and GetDomain assemble
 * absolute URLs from a base Uri. PhysicalPathToUrl turns a disk path into a site-relative URL when
 * the path lies below the site root or below the configured shared UNC content path, and may copy
 * a shared file into the site so that the URL can serve it. A lazily cached environment flag read
 * from ConfigurationHelper.TargetServer decides whether the intranet header check runs, and it
 * also blocks that file copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Hosting;

namespace Cyravex.TstCloud.Business.Web.Helpers
{
    public static class WebUrlHelper
    {
        /// <summary>
        /// Null until the first read, then fixed for the lifetime of the static class.
        /// </summary>
        private static bool? _isSiemensEnvironment;

        public static bool IsSiemensEnvironment
        {
            get
            {
                if(!_isSiemensEnvironment.HasValue)
                {
                    // Case-sensitive substring test, so a differently cased TargetServer value
                    // yields false.
                    _isSiemensEnvironment = ConfigurationHelper.TargetServer.Contains("Siemens");
                }

                return _isSiemensEnvironment.Value;
            }
        }

        public static string GetServerMapPath(string url)
        {
            var result = HostingEnvironment.MapPath(url);
            // A null mapping becomes an empty string, so callers never receive null.
            return result ?? string.Empty;
        }

        public static string Combine(string appPath, params string[] paths)
        {
            // An empty appPath is reported as ArgumentNullException too. A relative or malformed
            // appPath fails in the Uri constructor.
            if(string.IsNullOrEmpty(appPath))
            {
                throw new ArgumentNullException("appPath");
            }

            var appUri = new Uri(appPath);
            var url = paths.Aggregate(appUri.AbsoluteUri,
                (current, path) => string.Format("{0}/{1}", current.TrimEnd('/'), path.TrimStart('/')));
            
            var resultUri = new Uri(url);
            return resultUri.AbsoluteUri;
        }

        public static string GetDomain(Uri url)
        {
            // Only port 80 is left out, so any other port, including 443, is appended. Path and
            // query are dropped.
            return string.Format("{0}://{1}{2}", url.Scheme, url.Host, url.Port == 80 ? string.Empty : ":" + url.Port);
        }

        public static bool IsSiemensIntranet(HttpRequestMessage request)
        {
            // Outside the flagged environment the header is ignored and the result is false.
            if(IsSiemensEnvironment)
            {
                IEnumerable<string> remoteAddr;
                // remoteAddr stays null when the header is absent, and that case is handled next.
                // Only the first header value counts.
                request.Headers.TryGetValues(ConfigurationHelper.OriginalRemoteNet, out remoteAddr);
                var remoteNet = remoteAddr != null ? remoteAddr.FirstOrDefault() : null;

                return !string.IsNullOrEmpty(remoteNet) && remoteNet.Equals("intranet", StringComparison.CurrentCultureIgnoreCase);
            }
            
            return false;
        }

        /// <summary>
        /// Returns a URL with no leading slash, or throws FileNotFoundException for paths outside
        /// both supported locations.
        /// </summary>
        public static string PhysicalPathToUrl(string physicalPath, bool allowFileMovement)
        {
            // The logger is resolved before validation so that an empty path can be logged as a
            // security event.
            var logger = ServiceLocation.ServiceLocator.Current.GetInstance<Logging.ILogger>();

            if(string.IsNullOrEmpty(physicalPath))
            {
                var argEx = new ArgumentException("physicalPath cannot be null");
                logger.Security("Possible manipulation of the PhysicalPath or its sources: " + argEx.Message, argEx);
                throw argEx;
            }

            var serverRoot = GetServerMapPath("~/");

            //If the physicalPath contains the serverRoot the physicalPath is below root and will be the virtual url
            if(physicalPath.Contains(serverRoot))
            {
                // Replace removes every occurrence of the root, not only a leading one. For
                // example, root C:\site\ and C:\site\img\a.png give "img/a.png".
                var url = physicalPath.Replace(serverRoot, "").Replace(@"\", "/");

                // A leading slash remains when the mapped root lacks a trailing backslash, and it
                // is cut off here.
                if(!url.StartsWith("/"))
                {
                    return url;
                }

                return url.Substring(1);
            }

            //File is in a network resource outside of the IIS directory
            if(physicalPath.StartsWith(@"\\"))
            {
                //The path is not under the shareContentPath - we can't handle it!!!
                if(!physicalPath.Contains(ConfigurationHelper.SharedContentPath))
                {
                    throw new System.IO.FileNotFoundException("UNC-Path \"" + physicalPath + "\" is not under: " + ConfigurationHelper.SharedContentPath);
                }

                // With share \\srv\share, the path \\srv\share\docs\a.pdf gives "/docs/a.pdf". Its
                // leading slash is dropped before the VirtualDirectoryRootPath prefix is added.
                var serverPath = physicalPath.Replace(ConfigurationHelper.SharedContentPath, "").Replace(@"\", "/");

                string url = ConfigurationHelper.VirtualDirectoryRootPath + (serverPath.StartsWith("/") ? serverPath.Substring(1) : serverPath);

                if(!IsSiemensEnvironment && allowFileMovement)
                {
                    // The copy target is the mapped site location of the URL just built.
                    string physicalTargetPath = GetServerMapPath("~/" + url);

                    //copy the files if they exist
                    //check if they already exists local ignore but this should never happen!
                    if(System.IO.File.Exists(physicalPath) && !System.IO.File.Exists(physicalTargetPath))
                    {
                        // File.Copy does not create missing folders, so the target directory must
                        // already exist.
                        System.IO.File.Copy(physicalPath, physicalTargetPath, true);
                    }
                }

                // The URL is returned even when the source file is missing and no copy was made.
                return url;
            }

            throw new System.IO.FileNotFoundException("File \"" + physicalPath + "\" is not derived from current application path.");
        }

        public static string PhysicalPathToUrl(string physicalPath)
        {
            // Defaults to allowing the file copy.
            return PhysicalPathToUrl(physicalPath, true);
        }

        public static string EncodeUrl(string url)
        {
            // Form-encodes the whole string, so slashes and colons are escaped too and spaces
            // become '+'.
            return HttpUtility.UrlEncode(url);
        }
    }
}
