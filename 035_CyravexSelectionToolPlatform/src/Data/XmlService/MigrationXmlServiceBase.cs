/*
 * Looks up migration targets for article MLFBs in a mapping XML file whose path a subclass
 * supplies, and reloads and parses that file on every lookup. The batch method deserializes the
 * contexts under every mapping and resolves each MLFB on a worker task. It reports progress
 * through ItemsMigratedChanged and hands the results to a callback. The single-item method uses
 * only the migrationMapping whose source and target attributes match the given device families.
 * Both turn a matching context's MlfbTarget properties into a MigrationTargetInfo through
 * ExtractMigrationTargets, grouping the keys by the text before their last dot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Cyravex.Business.SelectionTool.Migration;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Collections.ObjectModel;
using Cyravex.ServiceLocation;
using Cyravex.Structures;
using Cyravex.Xml;

namespace Cyravex.SelectionTool.Platform.Data.XmlService
{
    public abstract class MigrationXmlServiceBase : IMigrationService
    {
        /// <summary>
        /// Names used in the mapping XML: the attributes and elements of migrationMapping entries,
        /// and the property keys read from a deserialized context.
        /// </summary>
        public struct Xml
        {
            public struct Attributes
            {
                public const string MigrationSource = "migrationSource";
                public const string MigrationTarget = "migrationTarget";
            }

            public struct Elements
            {
                public const string MigrationMappings = "migrationMappings";
                public const string MigrationMapping = "migrationMapping";
            }

            public struct Keys
            {
                public const string MlfbTarget = "MlfbTarget";
                public const string MigrationInformation = "MigrationInformation";
                public const string MigrationInformationType = "MigrationInformationType";
            }
        }

        /// <summary>
        /// is called when an item was migrated in the Asynchronous method
        /// </summary>
        public event Action<int, int> ItemsMigratedChanged;


        protected abstract string GetPathToMappingXml();

        /// <summary>
        /// The first group's values become the primary target list, and every group, the first
        /// included, is stored in MigrationAlternatives under its parent key. Example: keys
        /// MlfbTarget.A.1, MlfbTarget.A.2 and MlfbTarget.B.1 give the two A values as targets, and
        /// alternatives {MlfbTarget.A: two values, MlfbTarget.B: one value}.
        /// </summary>
        private static void ExtractMigrationTargets(MigrationTargetInfo migrationTargetInfo,
            IEnumerable<IGrouping<string, KeyValuePair<string, string>>> migrationTargets)
        {
            if (!migrationTargets.Any())
            {
                return;
            }

            foreach (var pair in migrationTargets.First())
            {
                migrationTargetInfo.MigrationTargetMlfbs.Add(pair.Value);
            }

            // Targets are appended to whatever the list already holds, while MigrationAlternatives
            // is replaced by a new dictionary on each call that has at least one group.
            var multipleTargetsDict = new Dictionary<string, List<string>>();
            foreach (var grouping in migrationTargets)
            {
                var multipleTargets = grouping.Select(kv => kv.Value).ToList();
                multipleTargetsDict[grouping.Key] = multipleTargets;
            }
            migrationTargetInfo.MigrationAlternatives = multipleTargetsDict;
            migrationTargetInfo.MigrationTargetAvailable = true;
        }

        /// <summary>
        /// Resolves one MLFB against every deserialized container, matching a context whose Name
        /// equals the normalized MLFB. For each matching context, the target key sets of all
        /// matching contexts are used to group that context's properties. The first context holding
        /// a key that contains MlfbTarget is returned. Unlike GetMappingForMlfb, this path does not
        /// copy MigrationInformation into the result.
        /// </summary>
        private MigrationTargetInfo GetMapptingForSingleMlfb(string articleMlfb, IEnumerable<StructuredContextContainer> contextContainerList)
        {
            if (!Mlfbs.IsValidMlfb(articleMlfb))
            {
                // An invalid MLFB is written to the console and gives null, which the batch method
                // stores as that item's result.
                Console.WriteLine(articleMlfb);
                return null;
            }

            var normalizedArticleMlfb = Mlfbs.FormatMlfbForTst(articleMlfb);

            // This holds one entry per container, null where the container has no context of that
            // name; the nulls are filtered out below.
            var migrationContexts = contextContainerList.Select(contextContainer => contextContainer.Contexts.FirstOrDefault(ctx => ctx.Name == normalizedArticleMlfb)).ToList();

            if (!migrationContexts.Any())
            {
                // Mlfb not found in mapping
                return null;
            }

            var contextNodeForArticleList = migrationContexts.Where(contextNodeForArticle => contextNodeForArticle != null).ToList();

            var mlfbTargetKeys = contextNodeForArticleList.Select(contextNodeForArticle => GetMlfbTargets(contextNodeForArticle.Properties)).ToList();

            if (!mlfbTargetKeys.Any())
            {
                if (!contextNodeForArticleList.Any(contextNodeForArticle => contextNodeForArticle.Properties.ContainsKey(Xml.Keys.MigrationInformation)))
                {
                    // data is not present, migration is not possible
                    return null;
                }
            }

            if (mlfbTargetKeys.Any())
            {
                foreach (var contextNodeForArticle in contextNodeForArticleList)
                {
                    var migrationTargetMlfbs = new MigrationTargetInfo();
                    // Each call can append more targets and replace the alternatives, so when
                    // several key sets match, the alternatives come from the last set that matched
                    // a property of this context.
                    foreach (var key in mlfbTargetKeys)
                    {
                        // Every matched key must contain a dot: without one, LastIndexOf returns
                        // -1 and Substring throws, which makes the batch task fail, so the
                        // callback gets an empty list.
                        var migrationGroupedByParent = contextNodeForArticle.Properties.Where(p => key.Contains(p.Key)).GroupBy(p => p.Key.Substring(0, p.Key.LastIndexOf('.')));
                        
                        ExtractMigrationTargets(migrationTargetMlfbs, migrationGroupedByParent);
                    }

                    if(contextNodeForArticle.Properties.Any(property => property.Key.Contains("MlfbTarget")))
                    {
                        return migrationTargetMlfbs;
                    }
                }
            }

            return null;
        }

        private IEnumerable<string> GetMlfbTargets(ObservableDictionary<string, string> properties)
        {
            // Returns the keys, not the values, of properties whose key starts with MlfbTarget, as
            // a deferred query over the dictionary.
            return properties.Where(property => property.Key.StartsWith("MlfbTarget")).Select(item => item.Key);
        }

        /// <summary>
        /// The file is read at the call, but the contexts element of every child of the root is
        /// deserialized lazily, whatever its source or target family. The batch method materializes
        /// the result once with ToList.
        /// </summary>
        private IEnumerable<StructuredContextContainer> GetStructuredContextContainer()
        {
            var doc = XElement.Load(GetPathToMappingXml());

            if(doc == null)
            {
                throw new MigrationException("Invalid input XML");
            }

            var mappings = doc.Elements();

            if(mappings == null)
            {
                throw new MigrationException("Invalid XML: No mapping found");
            }

            return
                mappings.SelectMany(element => element.Elements("contexts"))
                    .Select(singleContext => StructuredContextXmlSerializer.Deserialize(singleContext, new StructuredContextFactory()));
        }

        /// <summary>
        /// Picks the first migrationMapping, at any depth, whose migrationSource and
        /// migrationTarget attributes equal the given families exactly. Only its first contexts
        /// child is deserialized. When no mapping matches, a MigrationException is thrown, which
        /// GetMappingForMlfb catches and logs.
        /// </summary>
        private StructuredContextContainer GetStructuredContextContainerForSourceTargetDeviceFamily(string sourceDeviceFamily, string targetDeviceFamily)
        {
            var doc = XElement.Load(GetPathToMappingXml());

            if(doc == null)
            {
                throw new MigrationException("Invalid input XML");
            }

            var migrationMapping = 
                doc.Descendants(Xml.Elements.MigrationMapping)
                .FirstOrDefault(e =>  e.Attribute(Xml.Attributes.MigrationSource) != null && e.Attribute(Xml.Attributes.MigrationSource).Value == sourceDeviceFamily &&
                                e.Attribute(Xml.Attributes.MigrationTarget) != null && e.Attribute(Xml.Attributes.MigrationTarget).Value == targetDeviceFamily);

            if(migrationMapping == null)
            {
                throw new MigrationException("Invalid XML: No mapping defined for " + sourceDeviceFamily + "->" + targetDeviceFamily);
            }

            var mappings = migrationMapping.Element("contexts");
            return StructuredContextXmlSerializer.Deserialize(mappings, new StructuredContextFactory());
        }

        /// <summary>
        /// Reports progress as (items done, total items) on the calling thread, which in the batch
        /// method is the worker task.
        /// </summary>
        private void RaiseCounterChanged(int migrationCounter, int maxMigrationCount)
        {
            if (ItemsMigratedChanged != null)
            {
                ItemsMigratedChanged(migrationCounter, maxMigrationCount);
            }
        }

        /// <summary>
        /// This methode looks for possible mapping targets.
        /// Due to platform specific threading stuff, this method is asynchronous.
        /// 
        /// </summary>
        /// <param name="articleMlfbList"></param>
        /// <param name="callbackAction">result type is List of KeyValuePair (MLFB to TargetInfo) because of corssplatform compability</param>
        public void GetMappingsForMultibleMlfb(IEnumerable<string> articleMlfbList, Action<IList<KeyValuePair<string, MigrationTargetInfo>>> callbackAction)
        {
            // Runs on a worker thread. The continuation does not marshal to any UI thread; if the
            // task faulted, the error is logged and the callback gets an empty list.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // A list input is used as it is; any other sequence is enumerated once here,
                    // on the worker thread.
                    var articleList = articleMlfbList as IList<string> ?? articleMlfbList.ToList();
                    // The file is parsed before any MLFB is resolved, so one parse serves the
                    // whole batch.
                    var contextContainerList = GetStructuredContextContainer().ToList();

                    var totalArticleCount = articleList.Count();
                    var migrationCounter = 0; //also could be achieved by articleList.indexOf()
                    var resultList = new List<KeyValuePair<string, MigrationTargetInfo>>();

                    foreach (var articleMlfb in articleList)
                    {
                        var migrationTargetInfo = GetMapptingForSingleMlfb(articleMlfb, contextContainerList);

                        // Every input MLFB gets an entry in input order, with null when no
                        // migration was found; duplicate MLFBs give separate entries.
                        resultList.Add(new KeyValuePair<string, MigrationTargetInfo>(articleMlfb, migrationTargetInfo));
                        // Example: three MLFBs raise (1, 3), (2, 3) and (3, 3).
                        RaiseCounterChanged(++migrationCounter, totalArticleCount);
                    }

                    return resultList;

                }).ContinueWith(result =>
                {
                    if (result.IsFaulted)
                    {
                        ServiceLocator.Current.GetInstance<Logging.ILogger>().Warning(string.Format("Exception in MigrationXmlService: {0}", result.Exception.GetBaseException().Message), result.Exception);
                        callbackAction(new List<KeyValuePair<string, MigrationTargetInfo>>());
                        return;
                    }
                    callbackAction(result.Result);
                });
        }

        /// <summary>
        /// This method forms a module from an mlfb on src train to an mlfb on target train
        /// </summary>
        /// <param name="sourceDeviceFamily">Name of source device family</param>
        /// <param name="targetDeviceFamily">Name of target device family</param>
        /// <param name="articleMlfb">MLFB that should be migration to target device family</param>
        /// <returns>Migration target info for the given mlfb, or null if no migration is possible</returns>
        public MigrationTargetInfo GetMappingForMlfb(string sourceDeviceFamily, string targetDeviceFamily, string articleMlfb)
        {
            // Underscores and spaces are stripped before matching, so Family_A 1 is looked up as
            // FamilyA1; the XML attributes must be written without these characters.
            sourceDeviceFamily = sourceDeviceFamily.Replace("_", "").Replace(" ", "");
            targetDeviceFamily = targetDeviceFamily.Replace("_", "").Replace(" ", "");
            var mlfbTargetKeys = new List<string>();
            StructuredContext contextNodeForArticle;

            try
            {
                var contextContainer = GetStructuredContextContainerForSourceTargetDeviceFamily(sourceDeviceFamily, targetDeviceFamily);

                // Unlike the batch path, the MLFB is neither validated nor normalized here, so it
                // must equal the context name exactly.
                contextNodeForArticle = contextContainer.Contexts.FirstOrDefault(ctx => ctx.Name == articleMlfb);

                if (contextNodeForArticle == null)
                {
                    // Mlfb not found in mapping
                    return null;
                }

                mlfbTargetKeys = GetMlfbTargets(contextNodeForArticle.Properties).ToList();
            }

            catch(Exception exception)
            {
                // Any failure while loading, matching or deserializing is logged and gives null,
                // the same result as a missing mapping.
                ServiceLocator.Current.GetInstance<Logging.ILogger>().Warning(string.Format("Exception in MigrationXmlService ({0}: {1} -> {2}): {3}", articleMlfb, sourceDeviceFamily, targetDeviceFamily, exception.Message), exception);
                return null;
            }

            // A context qualifies when it has target keys or a MigrationInformation entry;
            // information alone gives a result without targets.
            if (!mlfbTargetKeys.Any() && !contextNodeForArticle.Properties.ContainsKey(Xml.Keys.MigrationInformation))
            {
                // data is not present, migration is not possible
                return null;
            }
            var migrationTargetMlfbs = new MigrationTargetInfo();

            if (mlfbTargetKeys.Any())
            {
                // As in the batch path, each target key needs a dot, but a failure here is outside
                // the try block and propagates to the caller.
                var migrationGroupedByParent = contextNodeForArticle.Properties.Where(p => mlfbTargetKeys.Contains(p.Key)).GroupBy(p => p.Key.Substring(0, p.Key.LastIndexOf('.')));
                
                ExtractMigrationTargets(migrationTargetMlfbs, migrationGroupedByParent);
            }

            if (contextNodeForArticle.Properties.ContainsKey(Xml.Keys.MigrationInformation))
            {
                migrationTargetMlfbs.MigrationInformation = contextNodeForArticle.Properties[Xml.Keys.MigrationInformation];
                migrationTargetMlfbs.MigrationInformationType = contextNodeForArticle.Properties[Xml.Keys.MigrationInformationType];

                // This overrides the true value set by ExtractMigrationTargets: with targets
                // present and MigrationInformationType Error, the result lists targets but reports
                // none as available.
                migrationTargetMlfbs.MigrationTargetAvailable = migrationTargetMlfbs.MigrationInformationType != "Error";
            }

            return migrationTargetMlfbs;
        }
    }
}
