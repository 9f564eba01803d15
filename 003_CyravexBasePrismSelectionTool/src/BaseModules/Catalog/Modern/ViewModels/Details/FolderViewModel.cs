/*
 * Finds the folder's compare and filter children by type among Children and caches each until
 * Children changes, then raises PropertyChanged so bindings read them again.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class FolderViewModel : CatalogItemViewModel
    {
        private CompareViewModel _compare;
        private FilterViewModel _filter;

        public FolderViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)
        {
            Children.CollectionChanged += OnChildrenCollectionChanged;
        }

        public CompareViewModel Compare
        {
            get
            {
                if (_compare != null)
                {
                    return _compare;
                }

                // More than one match throws inside the try, so it is logged and null returned;
                // with no match null is returned and, as the cache stays null, Children is scanned
                // again on the next read.
                try
                {
                    var matches = Children.OfType<CompareViewModel>().ToList();

                    if (matches.Count > 1)
                        throw new NotImplementedException("It is defined more than one compare in the data.");

                    _compare = matches.FirstOrDefault();

                    return _compare;
                }
                catch (Exception e)
                {
                    Logger.Error(new CatalogPresenterException("Read filter compare. Look at inner exception.", e), this);

                    return null;
                }
            }
        }

        public FilterViewModel Filter
        {
            get
            {
                if (_filter != null)
                {
                    return _filter;
                }

                try
                {
                    var matches = Children.OfType<FilterViewModel>().ToList();

                    if (matches.Count > 1)
                        throw new NotImplementedException("It is defined more than one filter in the data.");

                    _filter = matches.FirstOrDefault();

                    return _filter;
                }
                catch (Exception e)
                {
                    Logger.Error(new CatalogPresenterException("Read filter failed. Look at inner exception.", e), this);

                    return null;
                }
            }
        }

        /// <summary>
        /// Any change to Children clears both caches, because an added or removed child may be the
        /// compare or the filter.
        /// </summary>
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            _filter = null;
            _compare = null;
            RaisePropertyChanged(() => Filter);
            RaisePropertyChanged(() => Compare);
        }

        /// <summary>
        /// Detaches from Children and drops the cached child references.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Children.CollectionChanged -= OnChildrenCollectionChanged;

            _filter = null;
            _compare = null;
        }
    }
}
