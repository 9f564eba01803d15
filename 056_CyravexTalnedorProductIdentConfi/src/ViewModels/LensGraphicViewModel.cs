/*
 * Backs the camera and lens page and the lens chart drawn from it. The chart data is derived from
 * the page options on each read. The reader comes from the code reader MLFB, the lens list from
 * the lens option's available values, the selected point from a text option, and an image key from
 * three options. The OnOptionChanged override and RefreshPresenter re-announce the reader, the
 * lens list and the selected point, so the chart reads them again. As a graphic area it has no sub
 * areas and exports itself through GraphicExportHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Controls;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class LensGraphicViewModel : IdentPageViewModel, IGraphicPresenterArea
    {
        private readonly IProductService _productService;

        public LensGraphicViewModel(IUserSelectionConfiguratorCore core, IProductService productService)
            : base(core, core.GetPage("CameraAndLensPage"), "CodeReaderConfigurator", "/Talnedor.Product.IdentConfigurator;component/Views/Icons/")
        {
            _productService = productService;
        }

        [UserSelectionTextOption("CodeReaderMlfb",
            displayType: OptionStringDisplayTypes.Mlfb)]
        public TextOptionViewModel CodeReaderMlfbOption { get; set; }

        public bool HasImage { get; set; }


        /// <summary>
        /// Joins the code reader MLFB, the minimum code point size and the pixels per dot with
        /// semicolons, e.g. R, 0.25 and 2 give R;0.25;2. A change in any of the three gives a new
        /// id.
        /// </summary>
        public string ImageId
        {
            get
            {
                return string.Format("{0};{1};{2}", CodeReaderMlfbOption.SelectedValue, MinCodePointSizeOption.SelectedValue,
                    PixelPerDotOption.SelectedValue);
            }
        }


        public bool IsEmptyGraphic
        {
            get { return false; }
        }

        [UserSelectionTextOption("LensMlfb",
            displayType: default(OptionStringDisplayTypes))]
        public TextOptionViewModel LensMlfbOption { get; set; }

        [UserSelectionDoubleOption("MinCodePointSize")]
        public DoubleOptionViewModel MinCodePointSizeOption { get; set; }


        /// <summary>
        /// Builds a new collection on every read, with one ObjectiveData per available lens MLFB,
        /// sorted by focal length in ascending order. For example, lenses of 25, 8 and 16 come out
        /// as 8, 16, 25. Each change notification therefore hands the view a fresh list.
        /// </summary>
        public ObservableCollection<ObjectiveData> Objectives
        {
            get
            {
                return new ObservableCollection<ObjectiveData>(LensMlfbOption.AvailableValues.Select(v => new ObjectiveData(_productService, v)).OrderBy(o => o.FocalLength));
            }
        }

        [UserSelectionDoubleOption("PixelPerDot")]
        public DoubleOptionViewModel PixelPerDotOption { get; set; }

        public ReaderData Reader
        {
            get
            {
                // The result is null when no code reader MLFB is chosen, whether the value is null
                // or empty.
                var mlfb = CodeReaderMlfbOption.SelectedValue;
                if (!string.IsNullOrEmpty(mlfb))
                    return new ReaderData(_productService, mlfb);
                return null;
            }
        }

        public DataPoint SelectedDataPoint
        {
            get
            {

                // The point is kept as text in the option. An empty value gives a default
                // DataPoint rather than null.
                var dataPoint = SelectedDataPointOption.SelectedValue;
                if (!string.IsNullOrEmpty(dataPoint))
                    return new DataPoint(dataPoint);
                return new DataPoint();
            }
            set
            {
                // An equal point is not written, so no option change or notification is raised for
                // it.
                if (value.Equals(SelectedDataPoint))
                    return;
                // The point is stored with ToString and read back through the string constructor,
                // so the two forms have to round-trip.
                SelectedDataPointOption.SelectedValue=value.ToString();
                RaisePropertyChanged(() => SelectedDataPoint);
            }
        }

        [UserSelectionTextOption("SelectedDataPoint", displayType: OptionStringDisplayTypes.Value)]
        public TextOptionViewModel SelectedDataPointOption { get; set; }


        public ObjectiveData SelectedObjective
        {
            get
            {
                // Each read builds a new ObjectiveData, or gives null when no lens is chosen.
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
                // Only an MLFB among the lens option's available values is taken, and the stored
                // string is the one from that list. An objective whose MLFB is not offered clears
                // the lens instead of keeping the old one, e.g. after the available lenses have
                // narrowed.
                var mlfb = LensMlfbOption.AvailableValues.FirstOrDefault(v => v == value.Mlfb);
                if (mlfb == null)
                {
                    LensMlfbOption.ClearValue();
                    return;
                }
                LensMlfbOption.SelectedValue = mlfb;
            }
        }
        #region Overrides of PageViewModel

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handling runs first. Then the three chart inputs derived from the options
            // are re-announced, so the lens list is rebuilt on each option change.
            base.OnOptionChanged(sender, e);
            RaisePropertyChanged(() => Reader);
            RaisePropertyChanged(() => Objectives);
            RaisePropertyChanged(() => SelectedDataPoint);
        }

        #endregion

        #region Implementation of IGraphicPresenterArea


        /// <summary>
        /// The lens chart has no action fields and no sub areas, and its position and size are both
        /// (0, 0).
        /// </summary>
        public IEnumerable<IGraphicPresenterArea> ActionFields { get; } = Enumerable.Empty<IGraphicPresenterArea>();

        public Tuple<double, double> AreaPosition { get; } = new Tuple<double, double>(0, 0);

        public Tuple<double, double> AreaSize { get; } = new Tuple<double, double>(0, 0);

        public RenderedGraphicProperties GraphicProperties { get; } = new RenderedGraphicProperties();

        public ObservableCollection<IGraphicPresenterArea> SubImageAreas { get; } = new ObservableCollection<IGraphicPresenterArea>();

        /// <summary>
        /// The chart is exported as drawn by <see cref="IdentChart"/>; a failed export gives null.
        /// </summary>
        public object ExportImage(ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.ByteArray, double resolution = 96.0)
        {
            return GraphicExportHelper.GetExportImage<IdentChart>(this, CreateExportOptions(imageEncoder, outputFormat, resolution));
        }

        /// <summary>
        /// Uses the same options as ExportImage, but the result goes to the callback instead of
        /// being returned.
        /// </summary>
        public void ExportImageAsync(Action<object> exportCompletedCallBack, ImageEncoders imageEncoder = ImageEncoders.Png, ImageExportFormats outputFormat = ImageExportFormats.ByteArray, double resolution = 96.0)
        {
            GraphicExportHelper.GetExportImageAsync<IdentChart>(this, exportCompletedCallBack, CreateExportOptions(imageEncoder, outputFormat, resolution));
        }

        /// <summary>
        /// Both export methods use these options, so they differ only in how the result is
        /// delivered. Encoder, format and resolution are passed through, and the render mode is
        /// fixed to Lazy.
        /// </summary>
        private static GraphicExportOptions CreateExportOptions(ImageEncoders imageEncoder, ImageExportFormats outputFormat, double resolution)
        {
            return new GraphicExportOptions
            {
                Encoder = imageEncoder,
                Format = outputFormat,
                Resolution = resolution,
                RenderMode = RenderModes.Lazy
            };
        }

        /// <summary>
        /// The chart belongs to the device being configured.
        /// </summary>
        public IIdentifiable<string> GetIdentifiable()
        {
            return Core.GetCurrentDevice();
        }

        /// <summary>
        /// A lens chart has no ports or network interfaces.
        /// </summary>
        public IEnumerable<IGraphicPresenterArea> GetNetworkComponents()
        {
            return Enumerable.Empty<IGraphicPresenterArea>();
        }

        /// <summary>
        /// Announces the chart data again, so a bound chart is drawn anew.
        /// </summary>
        public void RefreshPresenter()
        {
            // Sends the same three notifications as OnOptionChanged, without the base handling.
            RaisePropertyChanged(() => Reader);
            RaisePropertyChanged(() => Objectives);
            RaisePropertyChanged(() => SelectedDataPoint);
        }

        #endregion
    }
}
