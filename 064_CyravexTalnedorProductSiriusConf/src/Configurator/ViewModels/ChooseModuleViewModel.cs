using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

using Article = Cyravex.Business.ProductDefinition.Model.Article.Article;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    /// <summary>
    /// Popup step that chooses one article: the derived step builds the selection model, whose
    /// options and articles are shown here. Finishing hands the chosen article, the graph path values
    /// of the choice and the slots it fits back as MainArticleData and closes with Accept; cancelling
    /// and closing leave with Cancelled and Closed, Back and Skip with their own states.
    /// </summary>
    public abstract class ChooseModuleViewModel : BasePopupViewModel
    {
        private readonly SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1, 1);
        private bool _isLoading;

        protected ChooseModuleViewModel(IUserSelectionConfiguratorCore core, IConfigurationWizardService configurationWizardService, IBaseProductService productService,
            UserSelectionConfiguratorComposition targetSlot, IPopupService popupService)
        {
            Core = core;
            ConfigurationWizardService = configurationWizardService;
            ProductService = productService;
            TargetSlot = targetSlot;
            PopupService = popupService;
            BackCommand = new DelegateCommand(OnBackCommandExecute);
            SkipCommand = new DelegateCommand(OnSkipCommandExecute);
        }

        public ListOptionBaseViewModel AccessoryGroupFilter { get; private set; }

        /// <summary>
        /// Without a target slot, articles are offered for every accessory slot, occupied or not,
        /// rather than for the free ones only.
        /// </summary>
        public bool AllowAllSlots { get; set; }

        /// <summary>
        /// Keeps the accessory pattern of the main module for the article checks of this step.
        /// </summary>
        protected ArticleFilterData ArticleFilterData { get; } = new ArticleFilterData();

        public ListOptionBaseViewModel ArticleOption { get; private set; }

        /// <summary>
        /// The articles this step offers now, in the order of the article option: those its filters
        /// leave visible.
        /// </summary>
        public IEnumerable<OptionValueViewModelBase> Articles
        {
            get { return ArticleOption.OptionValues.Where(value => value.Visible); }
        }

        public DelegateCommand BackCommand { get; }

        protected IConfigurationWizardService ConfigurationWizardService { get; }

        public IUserSelectionConfiguratorCore Core { get; }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                if (_isLoading == value)
                    return;
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
                RefreshCommands();
            }
        }

        public ArticleSelectionData MainArticleData { get; private set; }

        public ChooseModuleModel Model { get; private set; }

        public string NcContactsPropertyKey { get; protected set; }

        public string NoContactsPropertyKey { get; protected set; }

        public OptionNumberViewModel NumberNcContactsOption { get; protected set; }

        public OptionNumberViewModel NumberNoContactsOption { get; protected set; }

        public OptionNumberViewModel NumberSwitchersOption { get; protected set; }

        public ObservableCollection<OptionViewModelBase> Options { get; private set; } = new ObservableCollection<OptionViewModelBase>();

        protected IPopupService PopupService { get; }

        protected IBaseProductService ProductService { get; }

        public DelegateCommand SkipCommand { get; }

        public string SwitchersPropertyKey { get; protected set; }

        /// <summary>
        /// The slot the chosen article is meant for; null when the article goes to the first free
        /// slot that accepts it.
        /// </summary>
        public UserSelectionConfiguratorComposition TargetSlot { get; }

        public abstract string TitleTextId { get; }

        public abstract ChooseModuleModel CreateChooseModuleModel();

        private static OptionViewModelBase CreateOptionViewModel(Option option, ChooseModuleModel model)
        {
            if (option is OptionNumber)
            {
                return new OptionNumberViewModel((OptionNumber)option, model.Core);
            }

            if (option is ListOptionBase)
            {
                return new ListOptionBaseViewModel((ListOptionBase)option, model.Core);
            }

            return null;
        }

        /// <summary>
        /// Stores the choice and closes the popup with Accept. With no article selected the data
        /// holds no order number and only the target slot, so plugging it empties that slot.
        /// </summary>
        protected virtual void Finish()
        {
            Article article = Model?.GetSelectedArticle();
            MainArticleData = new ArticleSelectionData(article?.Mlfb, Model?.GetGraphPathValues(), GetArticleSlots(article));
            ClosePopup(PopupCloseStates.Accept);
        }

        /// <summary>
        /// The names of the slots an accessory may take: the target slot, else the visible
        /// accessory slots that are free (all of them with AllowAllSlots), in the order of the slot
        /// types of the graph.
        /// </summary>
        protected IEnumerable<string> GetAllowedSlots(IProductDefinitionGraph graph)
        {
            if (null != TargetSlot)
            {
                return StructureHelper.GetSlotName(Core.Model, TargetSlot).Yield();
            }

            var slots = StructureHelper.GetAccessorySlots(Core.Model).Where(slot => slot.Visible);
            if (!AllowAllSlots)
            {
                slots = slots.Where(slot => !StructureHelper.HasModule(Core.Model, slot));
            }

            var slotNames = new HashSet<string>(slots.Select(slot => StructureHelper.GetSlotName(Core.Model, slot)));
            return graph.GetAllSlotTypes().Select(slotType => slotType.Name).Where(slotNames.Contains);
        }

        /// <summary>
        /// An accessory fits the slots its slot types name; a main module, or no article, fits the
        /// target slot.
        /// </summary>
        private IEnumerable<string> GetArticleSlots(Article article)
        {
            if (null != article && article.ArticleType == ArticleTypes.Accessory)
            {
                return SlotTypeHelper.GetSlotTypes(Model.Core.Graph, article).Select(slotType => slotType.Name).ToList();
            }

            return null == TargetSlot ? Enumerable.Empty<string>() : StructureHelper.GetSlotName(Core.Model, TargetSlot).Yield().ToList();
        }

        /// <summary>
        /// The graph path values stored with the target slot, so a slot edited again starts from the
        /// choice made for it last; none without a target slot or a stored value.
        /// </summary>
        protected IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues()
        {
            if (null == TargetSlot)
            {
                return Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
            }

            var graphPathValuesOption = StructureHelper.GetGraphPathValuesOption(Core.Model, TargetSlot);
            return graphPathValuesOption.HasValue
                ? new GraphPathSerializer().Deserialize(graphPathValuesOption.Value).ToList()
                : Enumerable.Empty<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
        }

        /// <summary>
        /// Finishing waits for a refresh still running, so the choice is never taken from a model
        /// that is not built yet.
        /// </summary>
        protected override bool OnAcceptCommandCanExecute()
        {
            return !IsLoading;
        }

        protected override void OnAcceptCommandExecute()
        {
            Finish();
        }

        private void OnBackCommandExecute()
        {
            ClosePopup(PopupCloseStates.Back);
        }

        protected override void OnCancelCommandExecute()
        {
            ClosePopup(PopupCloseStates.Cancelled);
        }

        protected override void OnCloseCommandExecute()
        {
            ClosePopup(PopupCloseStates.Closed);
        }

        private void OnSkipCommandExecute()
        {
            ClosePopup(PopupCloseStates.Skip);
        }

        /// <summary>
        /// Builds a new selection model and the view models of its options, articles and accessory
        /// groups; they are refreshed before they are handed out.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            ResetOptions();

            var model = CreateChooseModuleModel();
            var options = new ObservableCollection<OptionViewModelBase>(model.Options.Concat(model.OptionalFilters)
                                                                             .Select(option => CreateOptionViewModel(option, model))
                                                                             .Where(option => option != null));
            var articleOption = new ListOptionBaseViewModel(model.Articles, model.Core);
            var accessoryGroupFilter = null == model.AccessoryGroupFilter ? null : new ListOptionBaseViewModel(model.AccessoryGroupFilter, model.Core);
            foreach (var option in options)
            {
                option.Refresh();
            }

            articleOption.Refresh();
            accessoryGroupFilter?.Refresh();

            Model = model;
            Options = options;
            ArticleOption = articleOption;
            AccessoryGroupFilter = accessoryGroupFilter;
        }

        /// <summary>
        /// Refreshes on a worker thread, one refresh or reset at a time, and then tells the view that
        /// every property may have changed.
        /// </summary>
        public async void RefreshAsync()
        {
            await _refreshSemaphore.WaitAsync().ConfigureAwait(true);
            try
            {
                IsLoading = true;
                await Task.Run(() => Refresh()).ConfigureAwait(true);
                RaisePropertyChanged(string.Empty);
            }
            finally
            {
                IsLoading = false;
                _refreshSemaphore.Release();
            }
        }

        public override void Reset()
        {
            ResetOptions();
            base.Reset();
        }

        /// <summary>
        /// Waits for a refresh still running before the reset.
        /// </summary>
        public async void ResetAsync()
        {
            await _refreshSemaphore.WaitAsync().ConfigureAwait(true);
            try
            {
                Reset();
            }
            finally
            {
                _refreshSemaphore.Release();
            }
        }

        private void ResetOptions()
        {
            foreach (var option in Options)
            {
                option.Reset();
            }

            ArticleOption?.Reset();
            AccessoryGroupFilter?.Reset();
        }

        /// <summary>
        /// Writes the order number into the slot of that name, or empties the slot for null, so the
        /// rules of this step see that slot as set.
        /// </summary>
        public void SetMlfb(string mlfb, string slotName)
        {
            var mlfbOption = StructureHelper.GetMlfbOption(Core.Model, StructureHelper.GetSlot(Core.Model, slotName));
            if (null == mlfb)
            {
                mlfbOption.ClearValue();
                return;
            }

            mlfbOption.Value = mlfb;
        }
    }
}
