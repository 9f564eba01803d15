/*
 * Popup view model for choosing module articles for one ModuleRowViewModel. The constructor
 * subscribes to the row's CountOption and Count2Option change events, and each change calls
 * RefreshCommands so the accept command is re-evaluated; Dispose removes those handlers and drops
 * the row. Accept is enabled only while at least one of the two counts is non-zero. The header
 * text depends on the ArticleChooserTypes value and is looked up through a text provider obtained
 * from the service locator.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;


namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels.Popups
{
	/// <summary>
	/// View model for the popup with module selection options.
	/// </summary>
	internal class ArticleChooserViewModel : BasePopupViewModel
	{
		/// <summary>
		/// Text resource keys for the popup header, one for each ArticleChooserTypes value handled
		/// in ModulesScopeHeader.
		/// </summary>
		private const string SelectModulesCentral = "PlantConfigurator.ModuleTable.SelectModules.Central";
		private const string SelectModulesDecentral = "PlantConfigurator.ModuleTable.SelectModules.Decentral";
		private const string SelectModulesDecentralOutside = "PlantConfigurator.ModuleTable.SelectModules.DecentralOutside";

		/// <summary>
		/// Type of the panel displayed by the popup.
		/// </summary>
		private readonly ArticleChooserTypes _articleChooserTypes;

		/// <summary>
		/// Decides whether selected article description should be visible.
		/// </summary>
		private bool _showDescription;

		/// <summary>
		/// Service to access texts.
		/// </summary>
		private ITextProvider<string> _textProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleChooserViewModel" /> class.
		/// </summary>
		public ArticleChooserViewModel(ModuleRowViewModel module, ArticleChooserTypes articleChooserTypes)
		{
			Module = module;
			// Each count option is subscribed only if present, and Dispose detaches with the same
			// null checks.
			if(Module.CountOption!=null)
				Module.CountOption.PropertyChanged += OnCountOptionChanged;
			if (Module.Count2Option != null)
				Module.Count2Option.PropertyChanged += OnCountOptionChanged;


			_articleChooserTypes = articleChooserTypes;

			DefineServices();
		}

		/// <summary>
		/// Gets the view model of panel used for panel articles selection.
		/// </summary>
		public ModuleRowViewModel Module { get; private set; }

		/// <summary>
		/// Gets the header of module selection options.
		/// </summary>
		public string ModulesScopeHeader
		{
			get
			{
				switch (_articleChooserTypes)
				{
					case ArticleChooserTypes.CentralModules:
						return (_textProvider.GetText(SelectModulesCentral));
					case ArticleChooserTypes.DecentralModules:
						return (_textProvider.GetText(SelectModulesDecentral));
					case ArticleChooserTypes.DecentralOutsideModules:
						return (_textProvider.GetText(SelectModulesDecentralOutside));
					default:
						// Any other value, including an undefined value cast to the enum, throws
						// instead of returning a header.
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether selected article description should be visible.
		/// </summary>
		public bool ShowDescription
		{
			get { return (_showDescription); }
			set
			{
				_showDescription = value;
				RaisePropertyChanged(() => ShowDescription);
			}
		}

		private void DefineServices()
		{
			var serviceLocator = ServiceLocation.ServiceLocator.Current;
			// With no current service locator, the method returns early and _textProvider stays
			// unset.
			if (serviceLocator == null) return;

			_textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
		}

		/// <summary>
		/// Disposes the view model and disconnect itself from all references.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// The handlers are detached while Module is still set; afterwards Module is null and
			// OnAcceptCommandCanExecute returns false.
			if(Module!=null)
			{
				if(Module.CountOption!=null)
					Module.CountOption.PropertyChanged -= OnCountOptionChanged;
				if (Module.Count2Option != null)
					Module.Count2Option.PropertyChanged -= OnCountOptionChanged;


			} 
			Module = null;
		} // public override void Dispose()

		/// <summary>
		/// Determines whether the form can be accepted.
		/// </summary>
		protected override bool OnAcceptCommandCanExecute()
		{
			if (Module == null)
				return false;

			// A missing option or an unset selected value counts as zero; for example, counts
			// (null, 3) enable accept, while (0, null) do not.
			var count1 = Module.CountOption?.SelectedValue ?? 0;
			var count2 = Module.Count2Option?.SelectedValue ?? 0;

			return (count1 != 0) || (count2 != 0);
		}

		private void OnCountOptionChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the command state is refreshed; which property changed is not inspected.
			RefreshCommands();
		}
	}
}
