/*
 * Loads a comparison of product versions and their features from an XML resource and serves it
 * localized, as version objects, as a name list or as a feature-by-version DataTable. The
 * constructor opens the resource and starts parsing on a background task. Until the task's
 * continuation stores the result, every query sees an empty list. Each query then writes localized
 * names into the cached objects, using the text provider at call time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.VersionCompare.ValueObjects;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Text;
using Version = Cyravex.Base.VersionCompare.ValueObjects.Version;

namespace Cyravex.Base.VersionCompare
{
    public class AppVersionCompareService : IAppVersionCompareService
    {
        private const string TstVersionCompareFile = "TstVersionCompare.xml";
        private const string TstVersionComparePath = "Other";
        private const string FeatureColumn = "TstCompare.Column.Features";
        private const string SimpleSupport = "OK";
        private readonly ILogger _logger;
        private readonly ITextProvider<string> _textProvider;
        private readonly IXmlResourceService _xmlResourceService;

        public AppVersionCompareService(ITextProvider<string> textProvider, IXmlResourceService xmlResourceService,
            ILogger logger)
        {
            _textProvider = textProvider;
            _xmlResourceService = xmlResourceService;
            _logger = logger;
            // Throws at construction if the resource is missing, whereas parse failures are only
            // logged later.
            PrepareCompareDatasLoading();
        }

        /// <inheritdoc />
        public IEnumerable<Version> GetCompare()
        {
            // ToList copies only the sequence; the Version and Feature objects are the cached
            // ones, so each call overwrites their localized texts in place.
            var compare = _compareDatas.ToList();

            compare.ForEach(version => version.LocalizedName = _textProvider.GetText(version.Id));
            compare.SelectMany(version => version.SupportedFeatures).ForEach(feature =>
            {
                feature.LocalizedName = _textProvider.GetText(feature.Id);
                // AdvancedInformation stays null when no id is given, and the table later shows
                // such features with the plain support mark.
                feature.AdvancedInformation = string.IsNullOrEmpty(feature.AdvancedInformationId)
                    ? null
                    : _textProvider.GetText(feature.AdvancedInformationId);
            });

            return compare;
        }

        /// <inheritdoc />
        public DataTable GetCompareAsDataTable()
        {
            var compareDatas = GetCompare().ToList();
            var table = new DataTable();

            // No versions, for instance before loading completes, gives a table with no columns or
            // rows.
            if (!compareDatas.Any())
            {
                return table;
            }

            table.Columns.Add(new DataColumn(_textProvider.GetText(FeatureColumn)));

            foreach (var version in compareDatas)
            {
                // Versions whose localized names coincide share one column, and later versions
                // overwrite the earlier ones' cells.
                if (!table.Columns.Contains(version.LocalizedName))
                {
                    table.Columns.Add(new DataColumn(version.LocalizedName));
                }
            }

            var features = new List<Feature>();

            // Merges the feature lists by Id, keeping the first object seen, and each step puts
            // the current version's features first. Example: versions {a, b} then {b, c} give [a,
            // b], then [b, c, a], so the rows appear as b, c, a.
            features = compareDatas.Aggregate(features, (current, version) => version.SupportedFeatures.Union(current,
                new FeatureComparer()).ToList());

            //Add feature rows
            foreach (var feature in features)
            {
                var row = table.NewRow();

                row[0] = feature.LocalizedName;

                table.Rows.Add(row);
            }

            foreach (DataRow row in table.Rows)
            {
                // A feature without a localized name leaves DBNull in the row, whose text is
                // empty, so that row is skipped.
                var featureName = row[0]?.ToString();

                if (string.IsNullOrEmpty(featureName))
                {
                    continue;
                }

                foreach (var version in compareDatas)
                {
                    // Matching is by localized name, not by Id. Cells of versions lacking the
                    // feature stay empty; the others get "OK" or the advanced text.
                    var feature = version.SupportedFeatures.FirstOrDefault(item => item.LocalizedName == featureName);

                    if (feature != null)
                    {
                        var index = table.Columns.IndexOf(version.LocalizedName);

                        row[index] = string.IsNullOrEmpty(feature.AdvancedInformation)
                            ? SimpleSupport
                            : feature.AdvancedInformation;
                    }
                }
            }

            return table;
        }

        private IEnumerable<Feature> GetFeatures(XElement versionXml)
        {
            if (versionXml == null)
            {
                return new List<Feature>();
            }

            var features = new List<Feature>();

            // Descendants finds Feature elements at any depth below the version, such as <Feature
            // id="..." advancedInformationId="..."/>, and features without a non-empty id are
            // dropped.
            foreach (var featureXml in versionXml.Descendants(Xml.Elements.Feature))
            {
                var feature = new Feature();

                var featureIdAttribute = featureXml.Attribute(Xml.Attributes.Id);

                var id = featureIdAttribute?.Value;

                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }

                feature.Id = id;

                var advancedInformationId = featureXml.Attribute(Xml.Attributes.AdvancedInformationId)?.Value;

                if (!string.IsNullOrEmpty(advancedInformationId))
                {
                    feature.AdvancedInformationId = advancedInformationId;
                }

                features.Add(feature);
            }

            return features;
        }

        /// <inheritdoc />
        public IEnumerable<string> GetVersions()
        {
            // Yields one localized name per distinct version Id after GetCompare refreshes the
            // names.
            return
                GetCompare()
                    .DistinctBy(version => version.Id)
                    .Select(version => version.LocalizedName)
                    .ToList();
        }

        private IEnumerable<Version> LoadCompareDatas(XmlReader compareReader)
        {
            if (compareReader == null)
            {
                throw new ArgumentNullException(nameof(compareReader));
            }

            try
            {
                // Versions come from Version elements anywhere in the document. Those without a
                // non-empty id are skipped, and duplicate ids are kept.
                var compareDoc = XElement.Load(compareReader);
                var versions = new List<Version>();

                foreach (var versionXml in compareDoc.Descendants(Xml.Elements.Version))
                {
                    var version = new Version();

                    var versionIdAttribute = versionXml.Attribute(Xml.Attributes.Id);

                    var id = versionIdAttribute?.Value;

                    if (string.IsNullOrEmpty(id))
                    {
                        continue;
                    }

                    version.Id = id;
                    version.SupportedFeatures = GetFeatures(versionXml);
                    versions.Add(version);
                }

                return versions;
            }
            catch (Exception ex)
            {
                // Any read or parse error is logged and turns into an empty list, so queries then
                // behave as if no data existed.
                _logger.Error(new Exception("Could not read app version compar datas. Look at inner exception.", ex),
                    this);
                return new List<Version>();
            }
        }

        private void PrepareCompareDatasLoading()
        {
            var compareReader = _xmlResourceService.GetXmlReader(TstVersionCompareFile, TstVersionComparePath);

            if (compareReader == null)
            {
                throw new Exception("No app version compare xml found.");
            }

            // The reader is handed to the task and read there, after the constructor has returned.
            var loadingTask = Task.Factory.StartNew(() => LoadCompareDatas(compareReader));

            loadingTask.ContinueWith(taskResult =>
            {
                if (taskResult == null)
                {
                    return;
                }

                // Replaces the empty initial list once the task finishes, so callers reading
                // before that see no versions.
                _compareDatas = taskResult.Result;
            });
        }

        /// <summary>
        /// Starts empty so queries work before loading ends; the list itself is replaced, not
        /// edited.
        /// </summary>
        IEnumerable<Version> _compareDatas = new List<Version>();

        private struct Xml
        {
            public struct Attributes
            {
                public const string Id = "id";
                public const string Synonym = "synonym";
                public const string AdvancedInformationId = "advancedInformationId";
            }

            public struct Elements
            {
                public const string Version = "Version";
                public const string Feature = "Feature";
                public const string Compare = "Compare";
            }
        }
    }
}
