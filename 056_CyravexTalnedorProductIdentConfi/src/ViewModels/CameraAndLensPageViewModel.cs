/*
 * Backs the camera and lens page. Properties tagged with option attributes hold the user's
 * choices: code reader count, reader article number, lens, minimum code point size, pixel per dot
 * and the selected data point. Computed properties turn those choices into a lens description,
 * reader data, an objective list and typed selections, using the product service. None of the
 * computed properties stores a value, so OnOptionChanged re-raises their change notifications
 * after every option change to keep bound views current.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Controls;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class CameraAndLensPageViewModel : IdentPageViewModel
    {
        /// <summary>
        /// Product lookups used to build descriptions, reader data and objective data from article
        /// numbers.
        /// </summary>
        private readonly IProductService _productService;

        /// <summary>
        /// Fetches its page from the core by the name CameraAndLensPage; the product service is
        /// only kept for the computed properties.
        /// </summary>
        public CameraAndLensPageViewModel(Talnedor.Base.UserSelection.Engine.Core.IUserSelectionConfiguratorCore core, IProductService productService) : base(core, core.GetPage("CameraAndLensPage"), "CodeReaderConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
            _productService = productService;
        }

        [UserSelectionIntegerOption("CodeReaderCount", NumberOptionDisplayTypes.Slider)]
        public NumberOptionViewModel CodeReaderCountOption { get; set; }

        [UserSelectionTextOption("CodeReaderMlfb", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel CodeReaderMlfbOption { get; set; }

        [IdentArticleListOption("SpecialLensAccessoryRows")]
        public ArticleListViewModel LensAccessoryList { get; set; }

        /// <summary>
        /// Yields null when the lens option is hidden or empty. Otherwise it prefers the localized
        /// DescriptionSpecific text, falls back to Description, and yields null when both property
        /// values are empty. For example, an article with an empty DescriptionSpecific but a filled
        /// Description returns the Description text.
        /// </summary>
        public string LensDescription
        {
            get
            {
                if (!LensMlfbOption.ShowOption || string.IsNullOrEmpty(LensMlfbOption.SelectedValue))
                    return null;
                if (!string.IsNullOrEmpty(_productService.GetArticlePropertyValue(LensMlfbOption.SelectedValue, "DescriptionSpecific").AsString(null, false)))
                    return _productService.GetDescription(LensMlfbOption.SelectedValue, Core.LocaleAppComponent.CurrentCulture, "DescriptionSpecific");
                if (string.IsNullOrEmpty(_productService.GetArticlePropertyValue(LensMlfbOption.SelectedValue, "Description").AsString(null, false)))
                    return null;
                return _productService.GetDescription(LensMlfbOption.SelectedValue, Core.LocaleAppComponent.CurrentCulture, "Description");
            }
        }

        [UserSelectionTextOption("LensMlfb")]
        public TextOptionViewModel LensMlfbOption { get; set; }

        [UserSelectionDoubleOption("MinCodePointSize")]
        public DoubleOptionViewModel MinCodePointSizeOption { get; set; }

        /// <summary>
        /// Builds a fresh collection on every read from the lens option's available values, sorted
        /// by ascending focal length, so a change notification makes bound views take a new list.
        /// </summary>
        public ObservableCollection<ObjectiveData> Objectives => new ObservableCollection<ObjectiveData>(LensMlfbOption.AvailableValues.Select(v => new ObjectiveData(_productService, v)).OrderBy(o => o.FocalLength));

        [UserSelectionDoubleOption("PixelPerDot")]
        public DoubleOptionViewModel PixelPerDotOption { get; set; }

        /// <summary>
        /// Null while no reader article number is chosen; otherwise a new ReaderData for that
        /// number on each read.
        /// </summary>
        public ReaderData Reader
        {
            get
            {
                var mlfb = CodeReaderMlfbOption.SelectedValue;
                if (!string.IsNullOrEmpty(mlfb))
                    return new ReaderData(_productService, mlfb);
                return null;
            }
        }

        /// <summary>
        /// The point is stored in the text option in its ToString form and read back through the
        /// DataPoint string constructor; an empty option gives a default DataPoint. The setter
        /// ignores a value equal to the current point, so no option write or notification happens.
        /// </summary>
        public DataPoint SelectedDataPoint
        {
            get
            {
                var mlfb = SelectedDataPointOption.SelectedValue;
                if (!string.IsNullOrEmpty(mlfb))
                    return new DataPoint(mlfb);
                return new DataPoint();
            }
            set
            {
                if (value.Equals(SelectedDataPoint))
                    return;

                SelectedDataPointOption.SelectedValue = value.ToString();
                RaisePropertyChanged(() => SelectedDataPoint);
            }
        }

        [UserSelectionTextOption("SelectedDataPoint", OptionStringDisplayTypes.Custom)]
        public TextOptionViewModel SelectedDataPointOption { get; set; }

        /// <summary>
        /// Setting null, or an objective whose Mlfb is not among the lens option's available
        /// values, clears the lens choice instead of selecting it.
        /// </summary>
        public ObjectiveData SelectedObjective
        {
            get
            {
                if (!LensMlfbOption.HasValue)
                    return null;
                return new ObjectiveData(_productService, LensMlfbOption.SelectedValue);
            }
            set
            {
                if (value == null)
                {
                    LensMlfbOption.ClearValue();
                    return;
                }
                var mlfb = LensMlfbOption.AvailableValues.FirstOrDefault(v => v == value.Mlfb);
                if (mlfb == null)
                {
                    LensMlfbOption.ClearValue();
                    return;
                }
                LensMlfbOption.SelectedValue = mlfb;
            }
        }

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            RaisePropertyChanged(() => LensDescription);
            RaisePropertyChanged(() => Reader);
            RaisePropertyChanged(() => Objectives);
            RaisePropertyChanged(() => SelectedDataPoint);
            RaisePropertyChanged(() => SelectedObjective);
        }
    }
}
