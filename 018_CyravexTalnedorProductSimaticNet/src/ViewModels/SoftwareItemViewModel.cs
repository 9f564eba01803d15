/*
 * View model for one software entry in a list, showing whether it is chosen, its Mlfb option and a
 * price. The price follows the Mlfb value, and each refresh or option change recomputes it. Prices
 * are requested only when the selected value differs from the one the current price was built for,
 * and the price is dropped when no value is set.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.ComponentModel;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels
{
    public class SoftwareItemViewModel : ListElementViewModel
    {
        [UserSelectionBoolOption("SoftwareChosen")]
        public YesNoOptionViewModel SoftwareChosenOption { get; set; }

        [UserSelectionTextOption("SoftwareMlfb", OptionStringDisplayTypes.Off)]
        public TextOptionViewModel SoftwareMlfbOption { get; set; }

        private PriceViewModel _priceViewModel;
        public PriceViewModel PriceViewModel
        {
            get { return _priceViewModel; }
            set
            {
                if (Equals(value, _priceViewModel)) return;
                _priceViewModel = value;
                RaisePropertyChanged(()=>PriceViewModel);
            }
        }

        public SoftwareItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            :base(core, listElementModel)
        {

        }

        public override void Refresh()
        {
            base.Refresh();
            UpdatePrice();
        }

        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            UpdatePrice();
        }

        private void UpdatePrice()
        {
            if (SoftwareMlfbOption.HasValue)
            {
                // A missing price counts as a mismatch, because PriceViewModel?.Mlfb is then null.
                // For example, if the price was built for A and A is still selected, nothing
                // happens; switching to B requests B and replaces the price.
                if (PriceViewModel?.Mlfb != SoftwareMlfbOption.SelectedValue)
                {
                    Core.RequestPrices(new[] {SoftwareMlfbOption.SelectedValue});
                    PriceViewModel = new PriceViewModel(Core, SoftwareMlfbOption.SelectedValue, 1);
                }
            }
            else
            {
                // The old price is reset before it is dropped, and PropertyChanged is then raised
                // with null.
                PriceViewModel?.Reset();
                PriceViewModel = null;
            }
        }

        /// <summary>
        /// The price is reset before the base reset while the property still refers to it; the
        /// reference itself is kept.
        /// </summary>
        public override void Reset()
        {
            PriceViewModel?.Reset();
            base.Reset();
        }
    }
}
