/*
 * Hosts a technical comparison of catalog articles in a popup. Refresh with a list of catalog
 * items rebuilds the compare area and loads the article numbers of the items that are articles.
 * While registered, the static ConfiguratorLayoutHelper events add or remove single articles in
 * the existing area. Choosing an article in the area closes the popup with that article number as
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups {
    /// <summary>
    ///     the compare view model
    /// </summary>
    public class TechnicalCompareViewModel : BasePopupViewModel {
        private ITechnicalCompareArea _compareArea;

        /// <inheritdoc />
        public TechnicalCompareViewModel(ConfiguratorCore core) : base(core, PopupTypes.TechnicalCompare) {
        }

        /// <summary>
        ///     gets or sets the compare area
        /// </summary>
        /// <value>
        ///     the area
        /// </value>
        public ITechnicalCompareArea CompareArea {
            get {
                return _compareArea;
            }

            set {
                _compareArea = value;
                RaisePropertyChanged(() => CompareArea);
            }
        }

        private async void ArticleSelected(string mlfb) {
            // Empty selections are ignored, so the popup only closes with a real article number.
            if (string.IsNullOrEmpty(mlfb)) {
                return;
            }

            Task closeTask = ClosePopupCommand?.Execute(mlfb);

            if (null != closeTask) {
                await closeTask;
            }
        }

        private void DefineCompareArea() {
            // The previous area is disposed and cleared, raising a change, before its replacement
            // is created. The replacement gets the core's current scheduler in a list.
            CompareArea?.Dispose();
            CompareArea = null;
            CompareArea = TechnicalCompareFactory.GetTechnicalCompareArea(true, new List<object> { Core.CurrentScheduler }, ArticleSelected);
        }

        /// <inheritdoc />
        public override void Dispose() {
            base.Dispose();
            CompareArea?.Dispose();
            CompareArea = null;
        }

        private bool IsValidCatalogItem(object obj) {
            CatalogItem catalogItem = obj as CatalogItem;

            // Only catalog items that are articles qualify; null or other objects fail.
            return (null != catalogItem) && catalogItem.IsArticle;
        }

        private void OnAddItemToComparer(PopupTypes type, object additionalInfo) {
            // These events serve all popup types, so only notifications for the technical compare
            // popup are handled.
            if (PopupTypes.TechnicalCompare != type) {
                return;
            }

            if (!IsValidCatalogItem(additionalInfo)) {
                return;
            }

            // The article number goes into the add list and nothing is removed. With no area yet,
            // the call is skipped.
            CompareArea?.Refresh(new List<string> { ((CatalogItem)additionalInfo).Mlfb }, null, false, false);
        }

        private void OnRemoveItemToComparer(PopupTypes type, object additionalInfo) {
            if (PopupTypes.TechnicalCompare != type) {
                return;
            }

            if (!IsValidCatalogItem(additionalInfo)) {
                return;
            }

            // Mirrors the add handler, with the article number in the remove list.
            CompareArea?.Refresh(null, new List<string> { ((CatalogItem)additionalInfo).Mlfb }, false, false);
        }

        /// <inheritdoc />
        public override void Refresh(object additionalInfos) {
            base.Refresh(additionalInfos);

            IList<CatalogItem> catalogItems = additionalInfos as IList<CatalogItem>;

            // Any other argument type leaves the current area and its contents unchanged.
            if (null != catalogItems) {
                DefineCompareArea();
                CompareArea?.Refresh(catalogItems.Where(item => item.IsArticle).Select(item => item.Mlfb).ToList(), null, false, false);
            }
        }

        internal override void RegistEvents() {
            base.RegistEvents();
            // The events are static, so these handlers keep this instance reachable until
            // UnregistEvents removes them.
            ConfiguratorLayoutHelper.AddItemToPopup += OnAddItemToComparer;
            ConfiguratorLayoutHelper.RemoveItemToPopup += OnRemoveItemToComparer;
        }

        internal override void UnregistEvents() {
            base.UnregistEvents();
            ConfiguratorLayoutHelper.AddItemToPopup -= OnAddItemToComparer;
            ConfiguratorLayoutHelper.RemoveItemToPopup -= OnRemoveItemToComparer;
        }
    }
}
