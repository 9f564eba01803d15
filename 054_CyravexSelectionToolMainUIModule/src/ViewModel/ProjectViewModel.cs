/*
 * Holds the two navigation view models that the project screen binds to, filling them in as they
 * announce themselves over the messenger. The constructor subscribes to NavigationTechMessage.
 * Each message whose NavigationType names the solution or module navigation sets the matching
 * property, which raises a change notification for bindings. Until such a message arrives, both
 * properties stay null, and a later message of the same name replaces the earlier view model.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Windows.Prism;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.MainUIModule.ViewModel
{
    public class ProjectViewModel : ModuleViewModelBase
    {
        #region Fields

        private ViewModelBase _moduleNavigation;
        private ViewModelBase _solutionNavigation;

        #endregion

        #region Constructors and Destructors

        public ProjectViewModel()
            : base("SH.PJVM.1")
        {
            // The null-conditional skips subscribing when no messenger is registered, which leaves
            // both navigation properties unset.
            ServiceLocator.Current.GetInstance<IMessenger>()
                ?.Subscribe<NavigationTechMessage>(OnNavigatorRegisteredEvent);
        }

        #endregion

        #region Public Properties

        public ViewModelBase ModuleNavigation
        {
            get
            {
                return _moduleNavigation;
            }
            set
            {
                _moduleNavigation = value;
                RaisePropertyChanged(() => ModuleNavigation);
            }
        }

        public ViewModelBase SolutionNavigation
        {
            get
            {
                return _solutionNavigation;
            }
            set
            {
                _solutionNavigation = value;
                RaisePropertyChanged(() => SolutionNavigation);
            }
        }

        #endregion

        #region Methods

        private void OnNavigatorRegisteredEvent(NavigationTechMessage navigationTechMessage)
        {
            // Only the two listed type names are handled, and any other NavigationType is ignored.
            // Both cases cast to SelectedViewModelTechMessage, so a message carrying one of these
            // names must be of that type or an InvalidCastException is thrown.
            switch (navigationTechMessage.NavigationType)
            {
                case "SolutionNavigationViewModel":
                    OnSolutionNavigatorRegisteredEvent(((SelectedViewModelTechMessage)navigationTechMessage).ViewModel);
                    break;

                case "ModuleNavigationViewModel":
                    OnModuleNavigatorRegisteredEvent(((SelectedViewModelTechMessage)navigationTechMessage).ViewModel);
                    break;
            }
        }

        private void OnSolutionNavigatorRegisteredEvent(ViewModelBase viewModel)
        {
            SolutionNavigation = viewModel;
        }

        private void OnModuleNavigatorRegisteredEvent(ViewModelBase viewModel)
        {
            ModuleNavigation = viewModel;
        }

        #endregion
    }
}
