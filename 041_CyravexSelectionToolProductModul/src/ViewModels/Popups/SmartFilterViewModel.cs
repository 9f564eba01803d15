/*
 * Hosts a smart filter content area inside a popup. Refresh replaces any previous area with a new
 * one built from a SmartFilterParameter and listens for its PopupClosed event. When the inner area
 * closes, this popup clears the area and closes itself. Reset detaches the handler before dropping
 * the area.
 */
using System.Linq.Expressions;

using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups {
    /// <summary>
    ///     the smart filter view model
    /// </summary>
    public class SmartFilterViewModel : BasePopupViewModel {
        private ISmartFilterArea _smartFilterViewModel;

        /// <inheritdoc />
        public SmartFilterViewModel(ConfiguratorCore core) : base(core, PopupTypes.SmartFilter) {
        }

        /// <summary>
        ///     gets or sets the smart filter content area
        /// </summary>
        /// <value>
        ///     the area
        /// </value>
        public ISmartFilterArea SmartFilterArea {
            get {
                return _smartFilterViewModel;
            }

            set {
                _smartFilterViewModel = value;
                RaisePropertyChanged(() => SmartFilterArea);
            }
        }

        private void OnInnerPopupClosed(PopupCloseStates closeState, object additionalInfos) {
            SmartFilterArea = null;
            // The null-conditional short-circuits the whole chain, so a missing command skips Wait
            // instead of failing. Otherwise the caller blocks until the close finishes.
            ClosePopupCommand?.Execute(null).Wait();
        }

        /// <inheritdoc />
        public override void Refresh() {
            Refresh(null);
        }

        /// <inheritdoc />
        public override void Refresh(object additionalInfos) {
            base.Refresh();
            Reset();
            // Any argument that is not a SmartFilterParameter is passed on as null.
            SmartFilterArea = SmartFilterFactory.GetSmartFilterContentArea(additionalInfos as SmartFilterParameter);
            SmartFilterArea.PopupClosed += OnInnerPopupClosed;
        }

        /// <inheritdoc />
        public override void Reset() {
            base.Reset();

            // Unsubscribing first keeps a discarded area from closing this popup later.
            if (null != SmartFilterArea) {
                SmartFilterArea.PopupClosed -= OnInnerPopupClosed;
            }
            
            SmartFilterArea = null;
        }
    }
}
