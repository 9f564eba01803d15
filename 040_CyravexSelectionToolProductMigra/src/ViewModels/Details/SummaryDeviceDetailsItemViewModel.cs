/*
 * Builds one node of the device-details tree for an article in the migrated solution graph. The
 * constructor recursively creates child nodes for the article's direct articles, so the whole
 * subtree is built eagerly. Text and SlotName are computed again on every read, from the product
 * service and from the graph. Nodes whose article type is "Rack" stay expanded and keep the
 * graph's child order. Other nodes start collapsed and sort their children by Mlfb.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details
{
    public class SummaryDeviceDetailsItemViewModel : ViewModelBase
    {
        #region Fields
        private readonly ISolutionGraph _migratedDeviceSolutionGraph;
        private readonly MigrationWizardModel _migrationWizardModel;
        private bool _isExpanded = true;
        private ObservableCollection<SummaryDeviceDetailsItemViewModel> _summaryItems;
        #endregion

        #region Properties
        internal Article Article { get; private set; }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(()=> IsExpanded);
            }
        }

        public bool IsSelected { get; set; }

        public string Mlfb => Article != null ? Article.Mlfb : string.Empty;

        public string SlotName
        {
            get
            {
                if (Article == null)
                    return string.Empty;

                // An article that has no slot in the graph shows an empty slot name.
                var slot = _migratedDeviceSolutionGraph.GetSlot(Article);
                return slot != null ? slot.Name : string.Empty;
            }
        }

        /// <summary>
        /// Created on first access. DefineChildren reaches it through this property, and after
        /// Dispose a read yields a new, empty collection.
        /// </summary>
        public ObservableCollection<SummaryDeviceDetailsItemViewModel> SummaryItems => _summaryItems ?? (_summaryItems = new ObservableCollection<SummaryDeviceDetailsItemViewModel>());

        public string Text
        {
            get
            {
                if (Article != null)
                {
                    // Looked up on every read in the wizard's current culture. A null Article, as
                    // after Dispose, gives an empty string.
                    return _migrationWizardModel.ProductService.GetArticleText(Article.Mlfb, _migrationWizardModel.LocaleAppComponent.CurrentCulture, null);
                }
                return string.Empty;
            }
        }
        #endregion

        #region Constructor

        public SummaryDeviceDetailsItemViewModel(Article article, ISolutionGraph migratedDeviceSolutionGraph, MigrationWizardModel migrationWizardModel)
        {
            _migratedDeviceSolutionGraph = migratedDeviceSolutionGraph;
            _migrationWizardModel = migrationWizardModel;
            Article = article;
            // Must run after Article is assigned, because DefineChildren returns early for a null
            // Article. Each child constructor recurses in turn.
            DefineChildren();
            DefineArticleProperties();
        }
        #endregion

        #region Methods
        private void DefineArticleProperties()
        {
            if (Article != null && Article.Type != "Rack")
            {
                IsExpanded = false;
            }
        }

        private void DefineChildren()
        {
            if (Article == null)
            {
                return;
            }

            // DistinctBy keeps the first article for each Id, so an article reached twice through
            // the graph gets only one child node.
            IEnumerable<Article> directArticles = _migratedDeviceSolutionGraph.GetDirectArticles(Article).DistinctBy(article => article.Id);
            if (Article.Type != "Rack")
            {
                // For example, children with Mlfbs "B2" and "A1" under a non-rack article are
                // listed as A1, B2. Under a rack they stay in graph order.
                directArticles = directArticles.OrderBy(article => article.Mlfb);
            }
            SummaryItems.AddRange(directArticles.Select(item => new SummaryDeviceDetailsItemViewModel(item, _migratedDeviceSolutionGraph, _migrationWizardModel)));

        }

        public override void Dispose()
        {
            base.Dispose();
            // After this, Mlfb, SlotName and Text all return empty strings because Article is
            // null.
            Article = null;
            _summaryItems = null;
        }
        #endregion
    }
}
