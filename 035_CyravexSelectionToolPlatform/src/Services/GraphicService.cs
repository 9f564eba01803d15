/*
 * Resolves image file paths and graphic metadata for the selection tool by combining database
 * lookups, edition-specific path replacements and an in-memory table of external media. The
 * constructor fills that table once, from the editions' start animations when there are any and
 * otherwise from a media XML file, and GetGraphicProperties checks it before the database.
 * GetGraphicFullPath builds a path from the image root, the image type and the relative path, lets
 * the editions service replace it, and asks the image resource service for the final location.
 * GetFilteredGraphicFullPath writes color-filtered PNG copies under a network directory and reuses
 * files that already exist there. Graphic area properties are merged along a chain of parent
 * templates.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Services.Resources;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.Cache;
using Cyravex.Xml;

#endregion

namespace Cyravex.SelectionTool.Platform.Services
{
    public class GraphicService : IGraphicService
    {
        /// <summary>
        /// Read once, when the type is initialised, so a later change to the configured graphics
        /// path has no effect on this value.
        /// </summary>
        public static readonly string ImageRootPath = ConfigurationHelper.GraphicsPath;
        /// <summary>
        /// Shared by all instances so that only one thread at a time checks for, creates or writes
        /// a filtered image file.
        /// </summary>
        private static readonly object FilteredGraphicLock = new object();
        private static string _networkImagesDirectory;
        private readonly ICache<string, IList<string>> _articleGroupNamesCache;

        /// <summary>
        /// Keyed by media or animation id. It is filled only by LoadMediaInformations during
        /// construction and is read afterwards.
        /// </summary>
        private readonly Dictionary<string, InternalGraphicProperties> _externalMediaCache =
            new Dictionary<string, InternalGraphicProperties>();

        private readonly IProductDatabaseService _databaseService;
        private readonly IEditionsService _editionsService;
        private readonly IImageResourceService _imageResourceService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IXmlResourceService _xmlResourceService;

        public GraphicService(IImageResourceService imageResourceService, ILogger logger,
            IProductDatabaseService databaseService, IEditionsService editionsService,
            IXmlResourceService xmlResourceService, ILocaleAppComponent localeAppComponent)
        {
            _imageResourceService = imageResourceService;
            _logger = logger;
            _databaseService = databaseService;
            _editionsService = editionsService;
            _xmlResourceService = xmlResourceService;
            _localeAppComponent = localeAppComponent;
            _articleGroupNamesCache = new Cache<string, IList<string>>();

            // Runs last, after the editions service and the XML resource service have been
            // assigned, because the load uses both of them.
            LoadMediaInformations();
        }

        /// <summary>
        /// Combines the expanded shared content root with the network graphics folder. A relative
        /// result is anchored at the application base directory. Only a successful result is
        /// cached; a null result is computed again on the next access.
        /// </summary>
        private static string NetworkImagesDirectory
        {
            get
            {
                if (_networkImagesDirectory != null)
                {
                    return _networkImagesDirectory;
                }

                var rootPath = ConfigurationHelper.SharedContentPath;
                var directoryPath = ConfigurationHelper.NetworkGraphicsPath;

                if (string.IsNullOrEmpty(directoryPath) || string.IsNullOrEmpty(rootPath))
                {
                    return null;
                }

                var networkPath = Path.Combine(Environment.ExpandEnvironmentVariables(rootPath), directoryPath);
                Uri uriResult;

                if (!Uri.TryCreate(networkPath, UriKind.RelativeOrAbsolute, out uriResult))
                {
                    return null;
                }

                if (uriResult.IsAbsoluteUri)
                {
                    _networkImagesDirectory = networkPath;
                    return _networkImagesDirectory;
                }

                _networkImagesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, networkPath);
                return _networkImagesDirectory;
            }
        }

        /// <summary>
        /// Merges a property list into its template chain. An entry with area name
        /// "GraphicAreaTemplate" names the parent template. The parent's properties are loaded, and
        /// each child entry either overwrites the Value of the parent entry with the same area and
        /// property or is appended. The merged list is then processed again so that the parent's
        /// own template entry is resolved. Example: a child has X.Color=blue and Z.Size=1, and its
        /// parent has X.Color=red and Y.Size=2. The result is X.Color=blue, Y.Size=2 and Z.Size=1.
        /// </summary>
        private IEnumerable<GraphicAreaProperty>
            FilteGraphicAreaPropertiesInheritances(IEnumerable<GraphicAreaProperty> graphicAreaProperties)
        {
            var graphicAreaPropertyList = (graphicAreaProperties != null
                ? graphicAreaProperties.ToList()
                : null) ?? new List<GraphicAreaProperty>();

            var propertyList = graphicAreaPropertyList;

            var templateArea =
                propertyList.FirstOrDefault(property => property.AreaName == "GraphicAreaTemplate");

            // Without a template reference there is nothing to inherit, so the list is returned as
            // given. This also ends the recursion at the top of the chain.
            if (string.IsNullOrEmpty(templateArea?.Property))
            {
                return propertyList;
            }

            var parentProperties = _databaseService.GetGraphicAreaProperties(templateArea.Property).ToList();

            if (!parentProperties.Any())
            {
                // A template that names a parent with no properties discards the whole list rather
                // than returning a partial result.
                _logger.Error(
                    new Exception($"parent template '{templateArea.Property}' has no properties"), this);
                return new List<GraphicAreaProperty>();
            }

            // The template marker itself is skipped, so the child's marker never replaces the
            // parent's marker.
            foreach (var areaProperty in
                propertyList.Where(property => property.AreaName != "GraphicAreaTemplate"))
            {
                var parentProperty = parentProperties.FirstOrDefault(property =>
                    property.AreaName == areaProperty.AreaName && property.Property == areaProperty.Property);

                if (parentProperty == null)
                {
                    parentProperties.Add(areaProperty);
                    continue;
                }

                parentProperty.Value = areaProperty.Value;
            }

            return FilteGraphicAreaPropertiesInheritances(parentProperties);
        }

        public GraphicProperties GetEmptyGraphicInfo(FallbackImageTypes fallbackImageType)
        {
            return null;
        }

        public object GetFilteredGraphic(GraphicProperties properties)
        {
            var network = GetGraphicFullPath(properties);

            if (string.IsNullOrEmpty(properties?.Path))
            {
                return null;
            }

            // An den Color-Filter übergeben
            return NetworkColorFilterHelper.ApplyNetworkColorFilter(network);
        }

        // Liefert FilteredGraphicFullPath
        public string GetFilteredGraphicFullPath(GraphicProperties properties)
        {
            var origin = GetGraphicFullPath(properties);

            // Fehlt der originale Pfad, gibt es auch keine gefilterte Grafik
            if (string.IsNullOrEmpty(properties?.Path))
            {
                return origin;
            }

            // Netzwerk Filter
            if (NetworkImagesDirectory == null)
            {
                return null;
            }

            // The cached file mirrors the original layout, as network directory, then image type
            // folder, then relative path, so each source image maps to exactly one filtered file.
            var fileName = Path.Combine(NetworkImagesDirectory, properties.ImageType.ToString(), properties.Path);

            lock (FilteredGraphicLock)
            {
                // Datei in diesem Pfad existiert und kann direkt verwendet werden
                if (System.IO.File.Exists(fileName))
                {
                    return fileName;
                }

                // Netzwerk Pfad besteht nicht, dann erstelle den
                var directoryName = new FileInfo(fileName).Directory?.FullName;
                if (string.IsNullOrEmpty(directoryName))
                {
                    return null;
                }

                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                // The filtered bitmap is encoded as PNG no matter which extension the file name
                // carries.
                var bitmapFilew = NetworkColorFilterHelper.ApplyNetworkColorFilter(origin);

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapFilew));

                using (var file = new FileStream(fileName, FileMode.Create))
                {
                    encoder.Save(file);
                }

                return fileName;
            }
        }

        /// <summary>
        /// Exactly one of the two filters may be given; passing both returns an empty list. The
        /// value that is given becomes the cache key, with the area name taking precedence, so each
        /// key hits the database only once.
        /// </summary>
        public IEnumerable<string> GetGraphicAreaAssignments(string areaName = null, string groupName = null)
        {
            if (!string.IsNullOrEmpty(areaName) && !string.IsNullOrEmpty(groupName))
            {
                return new List<string>();
            }

            var identifier = !string.IsNullOrEmpty(areaName) ? areaName : groupName;

            return _articleGroupNamesCache.GetOrAdd(identifier,
                () => { return _databaseService.GetGraphicAreaAssignments(areaName, groupName).ToList(); });
        }

        public IEnumerable<string> GetGraphicAreaNames(AreaTypes areaType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An empty template id returns an empty list. Otherwise the returned list already contains
        /// the properties inherited from every parent template.
        /// </summary>
        public IEnumerable<GraphicAreaProperty> GetGraphicAreaProperties(string templateId)
        {
            if (string.IsNullOrEmpty(templateId))
            {
                return new List<GraphicAreaProperty>();
            }

            var properties = _databaseService.GetGraphicAreaProperties(templateId);

            return FilteGraphicAreaPropertiesInheritances(properties).ToList();
        }

        public AreaTypes? GetGraphicAreaType(string areaName)
        {
            if (string.IsNullOrEmpty(areaName))
            {
                return null;
            }

            // The stored text must match an AreaTypes member name exactly, including case, because
            // Enum.Parse is called without ignoreCase and throws on any other value.
            var readGraphicAreaType = _databaseService.GetGraphicAreaType(areaName);

            if (string.IsNullOrEmpty(readGraphicAreaType))
            {
                return null;
            }

            var graphicAreaType = (AreaTypes) Enum.Parse(typeof(AreaTypes), readGraphicAreaType);
            return graphicAreaType;
        }

        /// <summary>
        /// A null properties object returns null, and an empty path returns that empty path. Any
        /// exception while the path is resolved is logged as a warning and turns into an empty
        /// string, so callers must handle both null and empty results.
        /// </summary>
        public string GetGraphicFullPath(GraphicProperties properties)
        {
            if (string.IsNullOrEmpty(properties?.Path))
            {
                return properties?.Path;
            }

            try
            {
                var imagePath = GetImagePath(properties);
                imagePath = _editionsService.GetReplacedGraphicPath(imagePath);
                return _imageResourceService.GetGraphicFullPath(imagePath, false);
            }
            catch (Exception exception)
            {
                _logger.Warning(new Exception("Could not load image. See inner exception.", exception), this);
                return string.Empty;
            }
        }

        public GraphicProperties GetGraphicProperties(string sourceId, ImageTypes imageType)
        {
            if (string.IsNullOrEmpty(sourceId))
            {
                return null;
            }

            // An external media entry takes precedence over the database, so an id found in both
            // sources resolves to the external entry.
            if (_externalMediaCache.ContainsKey(sourceId))
            {
                return GetGraphicPropertiesForExternalMedia(sourceId, imageType);
            }

            var properties = _databaseService.GetGraphicProperties(sourceId, imageType);

            return properties;
        }

        /// <summary>
        /// Builds the properties from the cached entry with a scale factor of 1. For a
        /// language-specific entry, the current two-letter language code is inserted before the
        /// last dot of the path. Example: "media\intro.mp4" with the culture "de" becomes
        /// "media\intro_de.mp4".
        /// </summary>
        private GraphicProperties GetGraphicPropertiesForExternalMedia(string sourceId, ImageTypes imageType)
        {
            var properties = new GraphicProperties
            {
                SourceId = sourceId,
                ScaleFactor = 1,
                ImageType = imageType,
                FromEdition = _externalMediaCache[sourceId].FromEdition
            };

            if (!_externalMediaCache[sourceId].UseLanguageSpecific)
            {
                properties.Path = _externalMediaCache[sourceId].Path;
                return properties;
            }

            var languageIsoCode = _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName;
            var defaultLanguagePath = _externalMediaCache[sourceId].Path;

            var pathLength = defaultLanguagePath.LastIndexOf('.');
            properties.Path =
                $"{defaultLanguagePath.Substring(0, pathLength)}_{languageIsoCode}{defaultLanguagePath.Substring(pathLength)}";

            return properties;
        }

        /// <summary>
        /// A source id that matches the name of a start animation is returned unchanged and is not
        /// placed under the image root. Any other image becomes root\ImageType\Path. For example,
        /// an image type named Photo with the path "a\b.png" becomes "&lt;root&gt;\Photo\a\b.png".
        /// </summary>
        private string GetImagePath(GraphicProperties properties)
        {
            var existingAnimation = _editionsService.GetStartAnimations()
                .FirstOrDefault(animation => animation.Name == properties.SourceId);

            if (existingAnimation != null)
            {
                return properties.SourceId;
            }

            var subFolder = properties.ImageType + @"\" + properties.Path;
            return Path.Combine(ImageRootPath, subFolder);
        }

        /// <summary>
        /// Start animations from the editions service take priority. When at least one exists, the
        /// media XML file is not read at all. Animation entries are marked as coming from an
        /// edition and are never language-specific.
        /// </summary>
        private void LoadMediaInformations()
        {
            var graphicProperties = _editionsService.GetStartAnimations().ToList();

            if (graphicProperties.Any())
            {
                _externalMediaCache.Clear();
                foreach (var animation in graphicProperties)
                {
                    _externalMediaCache.SetKeyValue(animation.Name,
                        new InternalGraphicProperties(animation.GraphicPath, true, false));
                }
                return;
            }

            var xmlReader = _xmlResourceService.GetXmlReader(ConfigurationHelper.MediaInformationsFile,
                ConfigurationHelper.MediaInformationsPath);

            // A missing XML file leaves the table as it was, which is empty when this is called
            // from the constructor.
            if (xmlReader == null)
            {
                return;
            }

            _externalMediaCache.Clear();

            // Every Media element anywhere in the document counts, at any depth. An element
            // without a non-empty Id or Path is logged as an error and skipped, and the rest of
            // the file is still loaded.
            foreach (var mediaItem in XElement.Load(xmlReader).Descendants(Xml.Element.Media))
            {
                var mediaIdAttribute = mediaItem.Attribute(Xml.Attribute.Id);

                if (mediaIdAttribute == null)
                {
                    _logger.Error(new Exception(
                        $"media element has no Attribute with name '{Xml.Attribute.Id}'. (XML: {mediaItem})"), this);
                    continue;
                }

                if (string.IsNullOrEmpty(mediaIdAttribute.Value))
                {
                    _logger.Error(new Exception(
                        $"The value of attribute '{Xml.Attribute.Id}' is empty. (XML: {mediaItem})"), this);
                    continue;
                }

                var mediaPathAttribute = mediaItem.Attribute(Xml.Attribute.Path);

                if (mediaPathAttribute == null)
                {
                    _logger.Error(new Exception(
                        $"media element has no Attribute with name '{Xml.Attribute.Path}'. (XML: {mediaItem})"), this);
                    continue;
                }

                if (string.IsNullOrEmpty(mediaPathAttribute.Value))
                {
                    _logger.Error(new Exception(
                        $"The value of attribute '{Xml.Attribute.Path}' is empty. (XML: {mediaItem})"), this);
                    continue;
                }
                var isLanguageSpecific = false;

                if (mediaItem.HasAttribute(Xml.Attribute.LanguageSpecific))
                {
                    // The attribute is compared case-insensitively with "true". Any other text,
                    // including an empty value, means the entry is not language-specific.
                    isLanguageSpecific = mediaItem.Attribute(Xml.Attribute.LanguageSpecific)?.Value.ToLower() ==
                                         bool.TrueString.ToLower();
                }

                _externalMediaCache.SetKeyValue(mediaIdAttribute.Value,
                    new InternalGraphicProperties(mediaPathAttribute.Value, false, isLanguageSpecific));
            }
        }

        /// <summary>
        /// The value stored for each entry of the external media table. FromEdition separates start
        /// animations from entries read from the XML file.
        /// </summary>
        private struct InternalGraphicProperties
        {
            public InternalGraphicProperties(string path, bool fromEdition, bool useLanguageSpecific)
            {
                FromEdition = fromEdition;
                UseLanguageSpecific = useLanguageSpecific;
                Path = path;
            }

            public bool FromEdition { get; }
            public string Path { get; }
            public bool UseLanguageSpecific { get; }
        }

        /// <summary>
        /// The element and attribute names that LoadMediaInformations expects in the media XML
        /// file.
        /// </summary>
        private struct Xml
        {
            public struct Attribute
            {
                public const string Id = "Id";
                public const string Path = "Path";
                public const string LanguageSpecific = "LanguageSpecific";
            }

            public struct Element
            {
                public const string Media = "Media";
            }
        }
    }
}
