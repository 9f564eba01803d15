using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism.Popup;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups
{
    /// <summary>
    /// Wrapper for a CompareView with popup header
    /// </summary>
    public class CompareWrapperViewModel : BasePopupViewModel
    {
        #region Lazy ViewModels
        /// <summary>
        /// Stores the compare items
        /// </summary>
        private IEnumerable<CatalogItem> _compareItems;

        /// <summary>
        /// Stores the compare presenter
        /// </summary>
        private IComparePresenter _comparePresenter;
        #endregion Lazy ViewModels

        #region Constructors
        /// <summary>
        /// Creates a new <see cref="CompareWrapperViewModel"/>
        /// </summary>
        /// <param name="compareItems">Specifies the compare items</param>
        public CompareWrapperViewModel(IEnumerable<CatalogItem> compareItems)
        {
            _compareItems = compareItems;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the compare presenter
        /// </summary>
        public IComparePresenter ComparePresenter
        {
            // The presenter is built once, on first access, and reused until Dispose.
            get
            {
                if (_comparePresenter != null)
                {
                    return _comparePresenter;
                }
                var metaInfos = new CompareMetaInfos(_compareItems);
                metaInfos.CompareDifferentProductGroups = CheckIfDifferentProductGroupsMayBeCompared();
                _comparePresenter = ComparePresenterFactory.GetComparePresenter(metaInfos);
                // This subscription is removed again in Dispose, so the presenter does not keep
                // this popup alive.
                _comparePresenter.UseCompareItem += OnUseCompareItem;
                return _comparePresenter;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Determines whether or not, the comparer may compare different product groups
        /// </summary>
        /// <returns>True, if different product groups may be compared, otherwise false</returns>
        private bool CheckIfDifferentProductGroupsMayBeCompared()
        {
            // Different product groups may only be compared when every item's parent id is a panel
            // type and at least two distinct parent ids occur, e.g. two items under two different
            // panel types.
            var allPanelTypes = DeviceTypes.Panel.GetAllPanels().ToArray();
            // A null item or missing parent gives a null id, which fails the panel check and so
            // disables mixed comparison.
            var deviceTypes = _compareItems.Select(it => it?.ParentCatalogItem?.Id).ToArray();
            if (!deviceTypes.All(it => allPanelTypes.Contains(it)))
            {
                return false;
            }
            return deviceTypes.Distinct().Count() > 1;
        }

        /// <summary>
        /// Disposes the view model
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_comparePresenter != null)
            {
                _comparePresenter.UseCompareItem -= OnUseCompareItem;
                _comparePresenter.Dispose();
            }

            _comparePresenter = null;
            _compareItems = null;
        }

        /// <summary>
        /// Handle use of compare item
        /// </summary>
        /// <param name="catalogItem">Catalog item which should be used</param>
        private void OnUseCompareItem(CatalogItem catalogItem)
        {
            // The popup closes with the chosen catalog item as its result, so a null item is
            // rejected instead of being returned.
            if (null == catalogItem)
            {
                throw new ArgumentNullException("catalogItem");
            }
            ClosePopup(PopupCloseStates.CompleteSuccess, catalogItem);
        }
        #endregion Methods
    }
}
