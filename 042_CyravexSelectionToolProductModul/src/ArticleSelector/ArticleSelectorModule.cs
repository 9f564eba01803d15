/*
 * Keeps an article-selector view model registered with navigation and in step with application
 * state. When the state machine enters a module-selected state, in a project or in the portal, for
 * "ArticleSelector", the view model is refreshed. When the messenger reports that module as
 * unselected, it is reset. Initialize must run before any of these callbacks fire, because it
 * creates the view model they use.
 */
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using System;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.SelectionTool.Product.Modules.ArticleSelector.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.Modules.ArticleSelector
{
    public class ArticleSelectorModule : IActivatableModule
    {
        #region Fields

        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;

        private MasterViewModel _masterViewModel;

        #endregion

        #region Ctor

        public ArticleSelectorModule(INavigationManager navigationManager, IMessenger messenger)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            // Only the state machine client comes from the global service locator; the other two
            // services are injected through the constructor.
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }
        #endregion

        #region EventsReceiver


        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            // This repeats the subscription filter, so a message for any other module leaves the
            // view model untouched.
            if (message.AppModule != "ArticleSelector")
            {
                return;
            }
            _masterViewModel.Reset();
        }

        /// <summary>
        /// The portal and project handlers both funnel into RefreshViewModel.
        /// </summary>
        private void OnModuleInPortalSelectedState(ApplicationModuleSelectedState state)
        {
            RefreshViewModel(state.AppModule);
        }

        private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
        {
            RefreshViewModel(state.AppModule);
        }

        #endregion


        public bool Active
        {
            get; private set;
        }

        public void Initialize()
        {
            _masterViewModel = new MasterViewModel();
            _navigationManager.RegisterModule("ArticleSelector", _masterViewModel);
            // The filter lambdas limit each callback to states and messages whose AppModule is
            // "ArticleSelector", the same name the view model is registered under.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState, state => state.AppModule == "ArticleSelector");
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInPortalSelectedState, state => state.AppModule == "ArticleSelector");
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => message.AppModule == "ArticleSelector");
        }

        #region methodes

        /// <summary>
        /// This is the shared refresh path for both selected-state handlers, guarded by the same
        /// module-name check as the subscriptions.
        /// </summary>
        private void RefreshViewModel(string appModule)
        {
            if (appModule != "ArticleSelector")
            {
                return;
            }
            _masterViewModel.Refresh();
        }

        #endregion
    }
}
