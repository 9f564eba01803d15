/*
 * Serves as the root view model of the main menu bar. It creates the tool bar and menu bar child
 * view models, keeps IsSolutionNotEmpty current from business state changes, and drives a
 * breaking-news banner from the news service in the current UI language. The constructor resolves
 * the services first, then subscribes to culture and news-status events, then fills the news
 * properties for the current culture. Dispose undoes these subscriptions and disposes the
 * children.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.IO;
using Cyravex.Business.SelectionTool;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Base.Settings;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Program.MainMenuBar.ViewModel
{
    /// <summary>
    /// MainMenuBarViewModel.
    /// </summary>
    internal class MainMenuBarViewModel : ViewModelBase
    {
        #region Private fields

        private IBreakingNewsService _breakingNewsService;
        private IStateMachineClientBusiness _businessStateClient;
        private ILocaleAppComponent _localeAppComponent;
        private string _newsContent;
        private string _newsTitle;
        private string _searchInput;
        private bool _showBreakingNews;
        private bool _showHideNewsButton;
        private ISolutionGraph _solutionGraph;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainMenuBarViewModel"/> class.
        /// </summary>
        public MainMenuBarViewModel()
        {
            // The children resolve their own services, so they exist before DefineServices runs
            // and Dispose releases them.
            ToolBarArea = new ToolBarViewModel();
            MenuBarArea = new MenuBarViewModel();

            DefineServices();

            // A culture change re-runs SetNewsProperties in the new language, and a news-status
            // change only toggles the banner. Both handlers are detached in Dispose.
            _localeAppComponent.CultureChanged += OnCultureChanged;
            _breakingNewsService.ShowNewsStatusChanged += OnShowNewsStatusChanged;
            // The lookup key is the two-letter ISO code of the current culture, for example "de"
            // for de-DE.
            SetNewsProperties(_localeAppComponent.CurrentCulture.TwoLetterISOLanguageName);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Computed from the solution graph on every read, with no stored value.
        /// OnBusinessStateChanged raises the notification so bindings read it again.
        /// </summary>
        public bool IsSolutionNotEmpty
        {
            get
            {
                return !SolutionGraphHelper.IsEmpty(_solutionGraph);
            }
        }

        public MenuBarViewModel MenuBarArea { get; }

        public string NewsContent
        {
            get
            {
                return _newsContent;
            }
            set
            {
                _newsContent = value;
                RaisePropertyChanged(() => NewsContent);
            }
        }

        public string NewsTitle
        {
            get
            {
                return _newsTitle;
            }
            set
            {
                _newsTitle = value;
                RaisePropertyChanged(() => NewsTitle);
            }
        }

        public string SearchInput
        {
            get
            {
                return _searchInput;
            }

            // Every assignment of a non-empty value opens the global search with that text
            // pre-filled, even if the value is unchanged. Null or "" only stores the value and
            // notifies.
            set
            {
                _searchInput = value;

                if (!string.IsNullOrEmpty(_searchInput))
                {
                    new ShowGlobalSearchCommand()
                    {
                        PreSearchInput = SearchInput
                    }.Execute(null);
                }

                RaisePropertyChanged(() => SearchInput);
            }
        }

        public bool ShowBreakingNews
        {
            get
            {
                return _showBreakingNews;
            }

            set
            {
                _showBreakingNews = value;
                RaisePropertyChanged(() => ShowBreakingNews);
            }
        }

        public bool ShowHideNewsButton
        {
            get
            {
                return _showHideNewsButton;
            }

            set
            {
                _showHideNewsButton = value;
                RaisePropertyChanged(() => ShowHideNewsButton);
            }
        }

        /// <summary>
        /// Gets the tool bar area.
        /// </summary>
        /// <value>
        /// The tool bar area.
        /// </value>
        public ToolBarViewModel ToolBarArea { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Defines the services.
        /// </summary>
        private void DefineServices()
        {
            // Without a service locator the method returns early, and all four service fields stay
            // null.
            if (ServiceLocator.Current == null)
            {
                return;
            }

            _businessStateClient = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            // Any business state change is taken as a possible change of the solution's emptiness.
            _businessStateClient.Subscribe<IState>(OnBusinessStateChanged);
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            _breakingNewsService = ServiceLocator.Current.GetInstance<IBreakingNewsService>();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            MenuBarArea?.Dispose();
            ToolBarArea?.Dispose();
            // The unsubscription mirrors the subscription in DefineServices.
            _businessStateClient?.Unsubscribe<IState>(OnBusinessStateChanged);
            _localeAppComponent.CultureChanged -= OnCultureChanged;
            _breakingNewsService.ShowNewsStatusChanged -= OnShowNewsStatusChanged;
            base.Dispose();
        }

        /// <summary>
        /// Called when business state has changed.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnBusinessStateChanged(IState state)
        {
            // No state data is used; this only makes bindings read IsSolutionNotEmpty again.
            RaisePropertyChanged(() => IsSolutionNotEmpty);
        }

        private void OnCultureChanged(CultureInfo cultereInfo)
        {
            SetNewsProperties(cultereInfo.TwoLetterISOLanguageName);
        }

        private void OnShowNewsStatusChanged(bool status)
        {
            ShowBreakingNews = status;
        }

        private void SetNewsProperties(string twoLetterIsoLanguageName)
        {
            // The news is materialised once, so Any and both FirstOrDefault calls work on the same
            // snapshot.
            var breakingNews = _breakingNewsService.GetBreakingNews().ToList();

            // With no news the banner is hidden, but the title, content and hide-button flag keep
            // their earlier values.
            if (!breakingNews.Any())
            {
                ShowBreakingNews = false;
                return;
            }

            // The banner visibility takes the service's hide status as returned, with no
            // inversion.
            ShowBreakingNews = _breakingNewsService.GetHideStatus();
            // Only the first news item is shown, and its title and text are looked up by language
            // code. For example, with culture en-US the "en" entry is used.
            NewsTitle = breakingNews.FirstOrDefault()?.Title[twoLetterIsoLanguageName];
            NewsContent = breakingNews.FirstOrDefault()?.Text[twoLetterIsoLanguageName];
            // The button is switched on once news exists and is never switched off here.
            ShowHideNewsButton = true;
        }

        #endregion
    }
}
