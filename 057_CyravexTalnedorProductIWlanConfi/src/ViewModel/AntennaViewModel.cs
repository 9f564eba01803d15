using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups;
using Cyravex.Talnedor.Product.IWlanConfigurator.View.Popups;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
	/// <summary>
	/// View model for one antenna entry. It shows the article image, opens the chooser or selection
	/// popup that fits the active configurator, and enables create, edit and reset depending on
	/// whether an antenna is chosen and whether it is locked.
	/// </summary>
	public class AntennaViewModel : IwlanListElementViewModelBase
	{
		#region Private members

		private readonly UserSelectionConfiguratorOptionalString _countryIsoOption;
		private readonly ILogger _logger;
		private readonly IPopupService _popupService;
		private readonly IProductService _productService;
		private readonly ServiceWrapper _serviceWrapper;
		private readonly ISolutionGraph _solutionGraph;

		private IGraphicPresenterArea _articleImage;
		private IwlanConfigurators _configurator;

		#endregion Private members



		#region Constructor

		///<summary>
		///Initializes a new instance of the <see cref="AntennaViewModel"/> class.
		///</summary>
		///
		///<param name="core">The core, which is injected by the software factory.</param>
		///<param name="listElementModel">The list element model, which is injected by the software factory.</param>
		///<param name="productService">The product service, which is injected by the software factory.</param>
		///<param name="serviceWrapper">The serviceWrapper, which is injected by the software factory.</param>
		public AntennaViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, IProductService productService, ServiceWrapper serviceWrapper) : base(core, listElementModel)
		{
			_productService = productService;
			_serviceWrapper = serviceWrapper;
			_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
			_logger = ServiceLocator.Current.GetInstance<ILogger>();
			_popupService = ServiceLocator.Current.GetInstance<IPopupService>();

			_countryIsoOption = IwlanStructureHelper.GetCountryIsoOption(core.Model);

			CreateAntennaCommand = new DelegateCommand(OnCreateAntennaCommandExecute, OnCreateAntennaCommandCanExecute);
			EditCommand = new DelegateCommand(OnEditCommandExecute, OnEditCommandCanExecute);
			ResetCommand = new DelegateCommand(OnResetCommandExecute, OnResetCommandCanExecute);

			// The configurator kind is fixed once, from the composition tree id. The tree id is
			// treated as a system configurator when it contains that enum name; any other tree id
			// falls back to the direct configurator.
			_configurator = CompositionModel.TreeId.Contains(IwlanConfigurators.IwlanSystemConfigurator.ToString()) ? IwlanConfigurators.IwlanSystemConfigurator : IwlanConfigurators.IwlanConfigurator;
		}

		#endregion Constructor



		#region Public properties

		///<summary>This is a property placeholder for the Antenna Count option.</summary>
		[UserSelectionIntegerOption("Count", NumberOptionDisplayTypes.TextBox)]
		public NumberOptionViewModel AntennaCountOption { get; set; }

		/// <summary>
		/// True only when the Antenna option is bound and holds a value. The three commands and the
		/// image all depend on this.
		/// </summary>
		public bool AntennaExists
		{
			get { return AntennaOption.Option != null && AntennaOption.HasValue; }
		}

		///<summary>This is a property placeholder for the AntennaNotEditable option.</summary>
		[UserSelectionBoolOption("AntennaNotEditable")]
		public YesNoOptionViewModel AntennaNotEditableOption { get; set; }

		///<summary>This is a property placeholder for the Antenna option.</summary>
		[UserSelectionTextOption("Antenna", OptionStringDisplayTypes.AcInputField, false)]
		public TextOptionViewModel AntennaOption { get; set; }

		///<summary>Gets or sets the article image.</summary>
		///
		///<value><see cref="IGraphicPresenterArea"/></value>
		public IGraphicPresenterArea ArticleImage
		{
			get { return _articleImage; }
			set
			{
				if (_articleImage == value)
				{
					return;
				}

				_articleImage = value;

				RaisePropertyChanged(() => ArticleImage);
			}
		}

		///<summary>Gets the create antenna command.</summary>
		///
		///<value><see cref="DelegateCommand"/>.</value>
		public DelegateCommand CreateAntennaCommand { get; }

		///<summary>Gets the edit command.</summary>
		///
		///<value><see cref="DelegateCommand"/>.</value>
		public DelegateCommand EditCommand { get; }

		///<summary>Gets a value indicating whether this instance is direct configurator.</summary>
		///
		///<value>
		///<c>true</c> if this instance is direct configurator; otherwise, <c>false</c>.</value>
		public bool IsDirectConfigurator
		{
			get { return IwlanCalculationHelper.GetConfiguratorType(Core.Model) == IwlanConfigurators.IwlanConfigurator; }
		}

		/// <summary>
		///     Gets or sets a value indicating whether [need rcoax enabled].
		/// </summary>
		/// <value>
		///     <c>true</c> if [need rcoax enabled]; otherwise, <c>false</c>.
		/// </value>
		public bool NeedRcoaxEnabled { get; set; }

		/// <summary>
		///     Gets the real antenna count.
		/// </summary>
		/// <value>
		///     The real antenna count.
		/// </value>
		public int? RealAntennaCount
		{
			get
			{
				// A count of 0 is shown as 1. Any other value passes through unchanged, and a null
				// selection stays null because null != 0.
				int? antennaCount = AntennaCountOption.SelectedValue;
				if (antennaCount != 0)
				{
					return AntennaCountOption.SelectedValue;
				}
				return 1;
			}
		}

		///<summary>Gets the reset command.</summary>
		///
		///<value><see cref="DelegateCommand"/>.</value>
		public DelegateCommand ResetCommand { get; }

		#endregion Public properties



		#region Private methods

		private void CreateImage()
		{
			// The antenna identifier is passed only when the option is bound and set. Otherwise
			// null is passed, so the image is built for no article.
			var antennaMlfb = AntennaOption.Option != null && AntennaOption.HasValue ? AntennaOption.SelectedValue : null;
			ArticleImage = IwlanCalculationHelper.CreateImage(_solutionGraph, _productService, _logger, antennaMlfb, 1);
		}

		///<summary>Determines whether need to exit.</summary>
		///
		///<returns>Determine, if required option one or two is missing.</returns>
		private bool NeedToExit()
		{
			UserSelectionConfiguratorOptionalString radioOption = IwlanStructureHelper.GetAccessPointOption(Core.Model);

			// Exit is needed when either the access point option or the antenna option is missing
			// or has no value.
			return null == radioOption || null == AntennaOption.Option || !AntennaOption.HasValue || !radioOption.HasValue;
		}

		private bool OnCreateAntennaCommandCanExecute()
		{
			return !AntennaExists;
		}

		private void OnCreateAntennaCommandExecute()
		{
			OpenAntennaByActiveConfigurator();
		}

		private bool OnEditCommandCanExecute()
		{
			// Edit and reset are allowed only for an existing antenna that is not flagged
			// AntennaNotEditable.
			return AntennaExists && !AntennaNotEditableOption.YesChecked;
		}

		private void OnEditCommandExecute()
		{
			OpenAntennaByActiveConfigurator();
		}

		protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
		{
			// Base handling runs first so the image and command states below read the updated
			// option values.
			base.OnOptionChanged(sender, e);

			CreateImage();

			CreateAntennaCommand.RaiseCanExecuteChanged();
			EditCommand.RaiseCanExecuteChanged();
			ResetCommand.RaiseCanExecuteChanged();

			RaisePropertyChanged(() => AntennaExists);
		}

		/// <summary>
		/// Catalog callback that suggests a length, but only for articles listed as antenna cables.
		/// Every other article gets null, meaning no multiplier.
		/// </summary>
		private Multiplier OnRequestCatalogMultiplier(CatalogItem item)
		{
			if (null == item)
			{
				throw new ArgumentNullException("item");
			}
			if (string.IsNullOrEmpty(item.Mlfb))
			{
				return null;
			}

			// is this item an cable
			if (Model.IwlanConfigurator.IwlanConstantLists.Antenna.AntennaCables.Contains(item.Mlfb))
			{
				int antennaCount;
				// A count above 1 is used as the length in meters. A null, 0 or 1 count falls back
				// to 20, and the minimum is 20 in every case. For example, a count of 3 yields 3 m
				// with Min 20, and a count of 1 yields 20 m.
				if (AntennaCountOption.SelectedValue.HasValue && AntennaCountOption.SelectedValue.Value > 1)
				{
					antennaCount = AntennaCountOption.SelectedValue.Value;
				}
				else
				{
					antennaCount = Model.IwlanConfigurator.IwlanConstants.AntennaPage.AntennaCableMinLength;
				}

				return new Multiplier(ValueWithUnit.Create(antennaCount, Unit.Meter)) {Min = Model.IwlanConfigurator.IwlanConstants.AntennaPage.AntennaCableMinLength};
			}

			// return null by default
			return null;
		}

		private bool OnResetCommandCanExecute()
		{
			return AntennaExists && !AntennaNotEditableOption.YesChecked;
		}

		private void OnResetCommandExecute()
		{
			// The reset runs inside a transaction so the composition is cleared as one change
			// before the view is refreshed.
			Core.OpenTransaction();
			IwlanStructureHelper.ResetComposition(Core.Model, Core.ModelInitializer, CompositionModel);
			Core.CloseTransaction();

			Refresh();
		}

		private void OpenAntennaByActiveConfigurator()
		{
			// The system configurator goes straight to the selection dialog. The direct
			// configurator starts from the filtered catalog.
			if (_configurator == IwlanConfigurators.IwlanSystemConfigurator)
			{
				OpenAntennaSelectionPopup();
				return;
			}

			OpenAntennaChooserPopup();
		}

		///<summary>Opens the antenna chooser popup.</summary>
		private void OpenAntennaChooserPopup()
		{
			// ReSharper disable once LocalizableElement
			var iwlanCatalog = new CatalogItem("IWLAN", null, null, "Folder", null) {Position = "0"};

			CatalogItem iwlanAntenna = _productService
				  .GetCatalog("IWLAN", iwlanCatalog)
				  .FirstOrDefault(item => item.Id == "IwlanAntennas");
			if (null == iwlanAntenna)
			{
				return;
			}

			//Make this cat-item as root-cat-item so that the user can't go up
			iwlanAntenna.ParentCatalogItem = null;

			ICatalogPresenter iwlanCatalogPresenter;

			try
			{
				iwlanCatalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(new CatalogMetaInfos
				{
					NavigationBar = CatalogConstants.NavigationBars.HomeButton,

					RootItem = iwlanAntenna,

					PreSelectItem = AntennaOption.HasValue ? AntennaOption.SelectedValue : null,
					BusinessFilter = FilterIWlanCatalog,

					WithAccessories = false,
					EditMode = CatalogConstants.EditModes.DragDrop,
					RequestMultiplier = OnRequestCatalogMultiplier
				});
			}
			catch (Exception e)
			{
				// The failure is logged with context and then rethrown. No popup is shown without
				// a presenter.
				_logger.Error(new IwlanConfiguratorException("Generate catalog presenter failed. Look at inner exception", e),
					this);
				throw;
			}

			// ReSharper disable once LocalizableElement
			var popupData = new PopupServiceWrapperViewModel("IwlanConfigurator.AntennaChooser", iwlanCatalogPresenter);
			PopupResult result = _popupService.ShowModal<CatalogPopup>(popupData);
			// The selection and accessories are applied only when the popup closes with Ok. Cancel
			// or a null result leaves the choice untouched.
			if (result != null && result.ResultState == PopupCloseStates.Ok)
			{
				var selectedMlfb = popupData.CatalogResult.FinalCatalogItem?.Mlfb;
				// The catalog result may carry no final item. In that case the option is set to
				// null.
				AntennaOption.SelectedValue = selectedMlfb;

				//antenna is not connected directly to an access point
				string antennaConnectionDesign = _productService.GetArticlePropertyValue(selectedMlfb, "AntennaConnectionDesign").AsString();
				// Any value other than "male", including none, opens the selection popup. This
				// lets the user add what is needed between the antenna and the access point.
				if (antennaConnectionDesign != "male")
				{
					//so open the antenna selection popup
					OpenAntennaSelectionPopup();
				}

				//try to add accessories
				UserSelectionConfiguratorOptionalString device = IwlanStructureHelper.GetDeviceOptionForAntennaComposition(Core.Model, CompositionModel);
				UserSelectionConfiguratorOptionalString antenna = IwlanStructureHelper.GetAntennaOption(Core.Model, CompositionModel);
				// The accessory calculation and writing them to the model happen in one
				// transaction. Each calculator entry becomes an (identifier, quantity) pair.
				Core.OpenTransaction();
				var calculator = new Model.IwlanSystemConfigurator.AccessoryCalculator(Core.Model, device, antenna);
				calculator.StartCalculation();
				var accessories =
					calculator.AccessoryList.Select(dicElement => new Tuple<string, int>(dicElement.Key, dicElement.Value)).ToList();
				IwlanStructureHelper.SetAccessories(Core, Core.Model, CompositionModel, accessories);
				Core.CloseTransaction();
			}

			iwlanCatalogPresenter.Dispose();
		}

		public IEnumerable<CatalogItem> FilterIWlanCatalog(IEnumerable<CatalogItem> catalogItems)
		{
			// Without a selected country, the catalog shows nothing at all.
			if (null == _countryIsoOption || !_countryIsoOption.HasValue)
			{
				return Enumerable.Empty<CatalogItem>();
			}

			return catalogItems.Where(FilterIWlanCatalog);
		}

		private bool FilterIWlanCatalog(CatalogItem catalogItem)
		{
			// Folders and other non-article items always pass, so navigation stays possible. Only
			// articles are checked against the device, licences and composition.
			if (!catalogItem.IsArticle)
			{
				return true;
			}
			UserSelectionConfiguratorOptionalString devOption =
				 IwlanStructureHelper.GetDeviceOptionForAntennaComposition(Core.Model, CompositionModel);

			return IwlanCalculationHelper.IsAntennaEnabled(Core.Model, _productService, _serviceWrapper.RadioLicences, devOption, CompositionModel, catalogItem.Mlfb);
		}

		///<summary>Opens the antenna selection popup.</summary>
		private void OpenAntennaSelectionPopup()
		{
			// The popup works on the same core and composition as this entry. Refresh loads its
			// current state before it is shown.
			var antennaSelectionViewModel = new AntennaSelectionViewModel(Core, AntennaOption.CompositionModel, _serviceWrapper, true);
			antennaSelectionViewModel.Refresh();

			// ReSharper disable once LocalizableElement
			var selectionPopupViewModel = new SelectionPopupViewModelBase(antennaSelectionViewModel, _serviceWrapper, IsDirectConfigurator ? "IwlanConfigurator.Antenna.Accessory" : "IwlanConfigurator.AntennaChooserPopup.Name");
			_popupService.ShowModal<SelectionPopup>(selectionPopupViewModel);

			// Refreshes after the modal closes, whatever the result, so changes made in the popup
			// show up here.
			Refresh();
		}


		#endregion Private methods



		#region Public methods

		///<summary>Refreshes the values and gui of the AntennaViewModel</summary>
		public override void Refresh()
		{
			base.Refresh();

			CreateImage();

			//get needed rcaox option and set it manually (in case the user can't see it over GUI)
			UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(Core.Model);
			// The need-Rcoax flag is copied from the model only when the model value is set.
			// Otherwise the previous value is kept. This keeps the flag correct even when the
			// option is not visible in the view.
			if (null != needRcoaxOption && needRcoaxOption.HasValue)
			{
				NeedRcoaxEnabled = needRcoaxOption.Value;
			}

			// Raised explicitly because both properties are derived or set outside the option
			// bindings.
			RaisePropertyChanged(() => RealAntennaCount);
			RaisePropertyChanged(() => NeedRcoaxEnabled);
		}

		#endregion Public methods
	}
}
