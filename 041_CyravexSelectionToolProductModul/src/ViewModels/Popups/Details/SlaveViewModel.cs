/*
 * Describes one slave configuration in the slaves editor: an article number, how many of it are
 * used and its accessories. Setting the counter raises a property change and then the internal
 * SlaveCounterChanged event, so an owner can react. IsSameConfiguration lets that owner match an
 * entry against an article and accessory set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Windows.Prism;

using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details {
    [DebuggerDisplay("Counter={SlaveCounter}, Mlfb={ArticleNumber}")]
    public class SlaveViewModel : ViewModelBase {
        #region Fields

        private const string PriceOnRequest = "MDC.Popup.SlavesEditor.PriceOnRequest";

        private string _singlePrice;
        private int _slaveCounter;

        #endregion

        #region Construction

        public SlaveViewModel(string mlfb, int counter, IEnumerable<string> accessories) {
            // Accessories are kept in alphabetical order for display.
            Accessories = new ObservableCollection<string>(accessories.OrderBy(a => a));

            ArticleNumber = mlfb;
            // A new instance has no event subscribers yet, so this assignment only raises the
            // property change.
            SlaveCounter = counter;
        }

        #endregion

        #region Properties

        public ObservableCollection<string> Accessories { get; private set; }

        public string ArticleNumber { get; private set; }

        public string SinglePrice {
            get {
                // Non-members get null, so no price is shown. Members see the stored price or,
                // when it is empty, the localized price-on-request text.
                if (!ServiceHelper.CommercialService.IsMember()) {
                    return null;
                }

                return string.IsNullOrEmpty(_singlePrice) ? ServiceHelper.LocaleText.GetText(PriceOnRequest) : _singlePrice;
            }

            set {
                _singlePrice = value;
                RaisePropertyChanged(() => SinglePrice);
            }
        }

        public int SlaveCounter {
            get {
                return _slaveCounter;
            }

            set {
                _slaveCounter = value;
                RaisePropertyChanged(() => SlaveCounter);
                SlaveCounterChanged?.Invoke(this);
            }
        }

        public IGraphicPresenterArea SlaveGraphic {
            get {
                // A new presenter is built on every read, using module images. After Dispose
                // clears ArticleNumber, this returns null.
                if (string.IsNullOrEmpty(ArticleNumber)) {
                    return null;
                }

                var metaInfos = new GraphicMetaInfos(ServiceHelper.ProductService, ServiceHelper.Logger, ImageTypes.Module);

                return GraphicPresenterFactory.GetGraphicPresenter(ArticleNumber, metaInfos);
            }
        }

        #endregion

        #region Methods

        public override void Dispose() {
            base.Dispose();
            ArticleNumber = null;
            // Dropping all handlers releases whatever subscribed to counter changes.
            SlaveCounterChanged = null;
        }

        public bool IsSameConfiguration(string mlfb, IEnumerable<string> accessories) {
            if (mlfb != ArticleNumber) {
                return false;
            }

            // Both sides are sorted, so order does not matter but duplicates do: {"B","A"} matches
            // {"A","B"}, while {"A","A"} does not match {"A"}. Article numbers are compared with
            // ordinal string equality.
            return Accessories.OrderBy(a => a)
                              .SequenceEqual(accessories.OrderBy(a => a));
        }

        #endregion

        #region Internal Definitions

        internal event Action<SlaveViewModel> SlaveCounterChanged;

        #endregion
    }
}
