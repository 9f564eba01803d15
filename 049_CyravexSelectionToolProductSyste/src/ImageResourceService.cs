/*
 * Locates image files on disk and image resources embedded in this assembly. The article, net and
 * potential-distribution getters share GetImageStream, which adds a folder prefix to the file name
 * and returns the first manifest resource whose name ends with that text. Path lookups either
 * search the entry assembly's folder tree, resolve a name under the application base directory, or
 * return a matching embedded resource name. Most lookups return null for a null or empty name,
 * while missing resources or files raise exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyravex.Base.Services.Resources;
using Cyravex.IO;
using Cyravex.Reflection;

namespace Cyravex.SelectionTool.ProductSystem.Img {
    public class ImageResourceService : IImageResourceService {
        /// <summary>
        /// Each prefix ends in a dot because embedded resource names use dots as separators, so
        /// "NetGraphics." + "a.png" matches a resource ending in "NetGraphics.a.png".
        /// </summary>
        const string ArticleGraphicsFolder      = "ArticleGraphics.";
        const string NetGraphicsFolder          = "NetGraphics.";
        const string PotentialDistributionFolder = "PotentialDistribution.";

        public string FindArticlePath(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return null;
            }

            string extension = Path.GetExtension(fileName);

            // Without an extension there is no search pattern to build, so null is returned
            // instead of scanning every file.
            if (string.IsNullOrEmpty(extension)) {
                return null;
            }

            // Only files with the same extension under the entry assembly's folder are checked.
            // The first full path that contains the name anywhere wins, so "data.png" would also
            // match "a.png".
            return DirectoryHelper
                .GetFilesRecursively(Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location), "*" + extension)
                .FirstOrDefault(file => file.Contains(fileName));
        }

        public Stream GetArticleImage(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return null;
            }

            return GetImageStream(fileName, ArticleGraphicsFolder);
        }

        public string GetGraphicEmbeddedPath(string simplePath) {
            if (string.IsNullOrEmpty(simplePath)) {
                return null;
            }

            // No folder prefix is added here, so the first resource whose name ends with
            // simplePath is returned.
            string fullpath = typeof(ImageResourceService).Assembly.GetManifestResourceNames().FirstOrDefault(item => item.EndsWith(simplePath));
            if (string.IsNullOrEmpty(fullpath)) {
                throw new Exception("embedded path not found.");
            }

            return fullpath;
        }

        public string GetGraphicFullPath(string simplePath, bool isEmbedded = false) {
            if (string.IsNullOrEmpty(simplePath)) {
                throw new ArgumentNullException(nameof(simplePath));
            }

            // This branch yields a resource name rather than a file path, and it throws when
            // nothing matches.
            if (isEmbedded) {
                return GetGraphicEmbeddedPath(simplePath);
            }

            // A relative simplePath is resolved under the application base directory, while
            // Path.Combine returns a rooted simplePath unchanged.
            string fullpath = string.Intern(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, simplePath));

            if (File.Exists(fullpath)) {
                return fullpath;
            }

            throw new Exception($"filename ({fullpath}) does not exist.");
        }

        /**
         * Returns specific image stream, if file exists.
         * 
         * @param   fileName      name of file to read
         */
        private Stream GetImageStream(string fileName, string fileFolder) {
            if (string.IsNullOrEmpty(fileName)) {
                return null;
            }
            if (string.IsNullOrEmpty(fileFolder)) {
                return null;
            }

            // get current assembly
            Assembly netAssembly = typeof(ImageResourceService).Assembly;
            // get first resource ending with folder and file name -> throw exception if none was found
            string resourceName = netAssembly.GetManifestResourceNames().FirstOrDefault(item => item.EndsWith(fileFolder + fileName));
            if (string.IsNullOrEmpty(resourceName)) {
                throw new Exception("no xsl resource found.");
            }

            // get stream to resource
            Stream xamlStream = netAssembly.GetManifestResourceStream(resourceName);
            // The caller receives the open resource stream and is responsible for disposing it.
            if (xamlStream == null) {
                throw new Exception("xaml stream is null");
            }

            return xamlStream;
        }

        public Stream GetNetImage(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return null;
            }

            return GetImageStream(fileName, NetGraphicsFolder);
        }

        /// <summary>
        /// An empty name returns null before GetImageStream is called, so only a name that does not
        /// match any resource throws.
        /// </summary>
        public Stream GetPotentialDistributionImage(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return null;
            }

            return GetImageStream(fileName, PotentialDistributionFolder);
        }
    }
}
