/*
 * Builds the article comparison view by wrapping each compare item from the meta infos in an
 * ArticleViewModel. A background task then resolves each article's "ExternalId", builds the shared
 * property tree from the technical structure for those ids, and fills each comparable article's
 * own technical data in parallel. Articles with no id, or whose id differs from the first one
 * found when different product groups are not allowed, are flagged invalid and InfoText is set.
 * Prices are cleared and requested again from the commercial service once when loading starts and
 * on every mall connection change.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections;
    using Cyravex.Collections.Generic;
    using Cyravex.ServiceLocation;
    using Cyravex.Units;

    /// <inheritdoc />
    internal class ArticlesViewModel : CompareBaseViewModel
    {
        #region ResourceKeys 

        private const string NoCompareCriteria = "Compare.Article.NoCompareCriteria";
        private const string NonComparable = "Compare.Article.NonComparable";

        #endregion ResourceKeys 

        /// <summary>
        /// Assigned in DefineServices, which also subscribes to MallConnectionChanged; Dispose
        /// unsubscribes and OnMallConnectionChanged requests prices through it.
        /// </summary>
        private ICommercialService _commercialService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArticlesViewModel"/> class.
        /// </summary>
        /// <param name="metaInfos">Meta informations</param>
        public ArticlesViewModel(CompareMetaInfos metaInfos) : 
            base(metaInfos)
        {
        }

        /// <inheritdoc />
        protected override void DefineCompareItems()
        {
            // Zu vergleichende MLFB
            CompareItems.AddRange(
                MetaInfos.CompareItems.Select(item => new ArticleViewModel(item)).ToList());

            // Wenn es keine Elemente gibt ist das Laden der Properties q. E. d
            if (!CompareItems.Any())
            {
                // With no items nothing is loaded, no prices are requested and IsLoading stays
                // unchanged.
                return;
            }

            // Loading indication
            IsLoading = true;
            // Called directly so prices are requested once at startup, not only after a later
            // connection change.
            OnMallConnectionChanged();

            // Laden der Properties
            var synchronizationContext = TaskScheduler.FromCurrentSynchronizationContext();
            // The loading work runs off the calling thread; the continuation uses the captured
            // synchronization context so IsLoading and the InfoText notification are raised back
            // on that thread.
            Task.Factory.StartNew(() =>
            {
                var compareArticles = CompareItems.Cast<ArticleViewModel>().ToList();
                // Must run before the parallel step, because it sets the IsInvalidToCompare flags
                // that the Where filter below reads.
                var externalIds = DetermineExternalId(compareArticles);
                CompareProperties.AddRange(LoadCompareProperties(externalIds));

                // Articles load in parallel; each LoadProperties call adds only to that article's
                // own Properties list.
                compareArticles
                    .AsParallel()
                    .Where(article => !article.IsInvalidToCompare)
                    .ForEach(LoadProperties);
                return;
                
            })
            .ContinueWith(
                taskResult =>
                {
                    // The continuation has no options, so it also runs when the task faulted and
                    // loading is still marked finished.
                    IsLoading = false;
                    RaisePropertyChanged(() => InfoText);
                }, synchronizationContext);
        }

        /// <inheritdoc />
        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;
            if(serviceLocator == null) 
            {
                return;
            }

            _commercialService = serviceLocator.GetInstance<ICommercialService>();
            _commercialService.MallConnectionChanged += OnMallConnectionChanged;
        }

        /// <summary>
        /// Determine external ids of articles.
        /// </summary>
        /// <param name="articles">Articles for which to determine ids.</param>
        /// <returns>External ids</returns>
        private IEnumerable<string> DetermineExternalId(IEnumerable<ArticleViewModel> articles)
        {
            var externalIds = new List<string>();

            string foundExternalId = null;
            // Cleared so a message from an earlier run does not remain; if several articles fail,
            // the text from the last failing one is kept.
            InfoText = null;

            foreach (var compareItem in articles)
            {
                ValueWithUnit articleNumberExternalId = this.ProductService.GetArticlePropertyValue(compareItem.ArticleNumber, "ExternalId");

                if (articleNumberExternalId.IsNull)
                {
                    InfoText = TextProvider.GetText(NoCompareCriteria);
                    compareItem.IsInvalidToCompare = true;
                }
                else
                {
                    // The first valid id becomes the reference. Example without different groups:
                    // ids A, A, B give reference A, the third article is flagged NonComparable,
                    // and the result is [A].
                    if (string.IsNullOrEmpty(foundExternalId))
                    {
                        // initial setzen
                        foundExternalId = articleNumberExternalId.AsString();
                    }

                    // verschiedene PG erlaubt
                    if (MetaInfos.CompareDifferentProductGroups)
                    {
                        // With different groups allowed every valid id is collected, duplicates
                        // included, and no article is checked against the reference.
                        externalIds.Add(articleNumberExternalId.AsString());
                    }
                    else if (foundExternalId != articleNumberExternalId.AsString())
                    {
                        // Nicht vergleichbar
                        InfoText = TextProvider.GetText(NonComparable);
                        compareItem.IsInvalidToCompare = true;
                    }
                }
            }

            if (MetaInfos.CompareDifferentProductGroups)
            {
                return externalIds;
            }

            if (!string.IsNullOrEmpty(foundExternalId))
            {
                return new List<string> { foundExternalId };
            }

            // Returned when no article had an id, so no technical structure is loaded.
            return new List<string>(); 
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            base.Dispose();
        }

        private IEnumerable<PropertyViewModel> LoadCompareProperties(IEnumerable<string> externalIds)
        {
            IEnumerable<Business.ValueObjects.TechnicalStructureObject> technicalStructure;

            // alle TS holen
            if (!MetaInfos.CompareDifferentProductGroups)
            {
                // In this branch the list holds at most one id, so this is that id's technical
                // structure.
                technicalStructure = externalIds.SelectMany(externalId => this.ProductService.GetTechnicalStructure(externalId));
            }
            else
            {
                // Each id's structure is materialized into a list and the lists are merged into
                // one tree.
                technicalStructure = TechnicalStructureMerger.Merge(externalIds
                   .Select(externalId => this.ProductService.GetTechnicalStructure(externalId).ToList())
                   .ToList());
            }

            // MapTree maps each node to a PropertyViewModel, takes children from SubStructure and
            // appends the converted children to the parent's Properties.
            return technicalStructure
                // nach PropertyViewModel konvertieren
                .MapTree(
                    // Für jedes Element erzeugen wir ein PropertyViewModel inkl. Subelemente
                    source => new PropertyViewModel(source)
                    {
                        NumericRangeItemKeys = source.NumericRangeItems,
                    },
                    source => source.SubStructure,
                    (target, newChildren) => target.Properties.AddRange(newChildren));
        }

        private void LoadProperties(ArticleViewModel article)
        {
            if (article == null)
            {
                throw new ArgumentNullException("article");
            }

            // Each technical data entry is a pair whose two parts, together with the current
            // culture, build one PropertyViewModel.
            var properties = this
                .ProductService
                .GetTechnicalDatas(article.ArticleNumber)
                .Select(property => new PropertyViewModel(property.Item1, property.Item2, LocaleAppComponent.CurrentCulture));

            article.Properties.AddRange(properties);
        }

        private void OnCommercialCallBack(IEnumerable<Business.SelectionTool.Model.CommercialData> commercialDatas)
        {
            foreach (var commercialData in commercialDatas)
            {
                // Results whose Mlfb matches no article number are ignored; CompareItems is
                // notified once after all results are applied.
                CompareItems.Cast<ArticleViewModel>().FirstOrDefault(item => item.ArticleNumber == commercialData.Mlfb)?.UpdateSinglePrice(commercialData);
            }
            RaisePropertyChanged(() => CompareItems);
        }

        private void OnMallConnectionChanged()
        {
            CompareItems.Cast<ArticleViewModel>().ForEach(item =>
            {
                // Prices are cleared before the new request so stale values are not shown while it
                // is pending.
                item.UpdateSinglePrice(null);
            });

            this._commercialService.GetCommercialDatasAsync(
                    CompareItems.Cast<ArticleViewModel>().Select(item => item.ArticleNumber),
                    this.OnCommercialCallBack,
                    null);
        }

        /// <summary>
        /// Clears every invalid flag and then runs the id check again, which sets the flags and
        /// InfoText anew; the returned ids are discarded, so properties are not reloaded here.
        /// </summary>
        protected override void UpdateCompare()
        {
            var compareArticles = CompareItems.Cast<ArticleViewModel>().ToList();
            compareArticles.ForEach(article => article.IsInvalidToCompare = false);
            DetermineExternalId(compareArticles);
        }
    }
}
