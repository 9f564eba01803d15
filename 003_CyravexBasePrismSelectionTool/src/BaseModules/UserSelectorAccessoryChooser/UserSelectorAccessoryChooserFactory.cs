/*
 * Builds the configurator core and the assistant view model for an accessory chooser type string.
 * Only "EnergyTransformer400VSelector" and "EnergyTransformer480VSelector" are recognized; any
 * other value, null included, throws UserSelectorAccessoryChooserException. The constructor
 * resolves the services once and keeps the given persistence manager, and CreateCore passes all of
 * them into a new UserSelectionConfiguratorCore. The static CreateAssistantViewModel needs a core
 * returned by CreateCore, because it reads that core's model for the "FirstPage" page, so
 * CreateCore must be called first.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.ViewModels;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser
{
    internal class UserSelectorAccessoryChooserFactory
    {
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IUserSelectionPersistenceManager _persistenceManager;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IInfoWaitingPopUpService _waitingPopUpService;
        private readonly IUserSelectionService _userSelectionService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserSelectorAccessoryChooserFactory" /> class.
        /// </summary>
        /// <param name="persistenceManager">The persistence manager.</param>
        public UserSelectorAccessoryChooserFactory(
            UserSelectorAccessoryChooserPersistenceManager persistenceManager)
        {
            // ServiceLocator.Current must be set before construction, because each lookup goes
            // through it.
            _persistenceManager = persistenceManager;
            _changeTrackingService = ServiceLocator.Current.GetInstance<IChangeTrackingService>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            _waitingPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            _dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            _userSelectionService = ServiceLocator.Current.GetInstance<IUserSelectionService>();
        }

        /// <summary>
        ///     Creates the assistant view model.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="userSelectorAccessoryChooserType">Type of the user selector accessory chooser.</param>
        /// <returns>The assistant view model.</returns>
        /// <exception cref="UserSelectorAccessoryChooserException"></exception>
        public static MainViewModel CreateAssistantViewModel(UserSelectionConfiguratorCore core,
            string userSelectorAccessoryChooserType)
        {
            switch (userSelectorAccessoryChooserType)
            {
                // energy transformer
                case "EnergyTransformer400VSelector":
                case "EnergyTransformer480VSelector":
                    {
                        // The assistant is built around the page named "FirstPage" in the core's
                        // model.
                        var page = StructureHelper.GetPage(core.Model, "FirstPage");
                        return new MainViewModel(core, page);
                    }
                default:
                    throw new UserSelectorAccessoryChooserException("Unknown UserSelectorAccessoryChooser.");
            }
        }

        /// <summary>
        ///     Creates the core.
        /// </summary>
        /// <param name="userSelectorAccessoryChooserType">Type of the user selector accessory chooser.</param>
        /// <returns>The core.</returns>
        /// <exception cref="UserSelectorAccessoryChooserException"></exception>
        public UserSelectionConfiguratorCore CreateCore(string userSelectorAccessoryChooserType)
        {
           
            switch (userSelectorAccessoryChooserType)
            {
                // energy transformer
                case "EnergyTransformer400VSelector":
                case "EnergyTransformer480VSelector":
                    // The factory is built from the same type string, and one instance is passed
                    // for both of the core's creator parameters.
                    var modelCreator = new EnergyTransformerSelectorFactory(userSelectorAccessoryChooserType);
                    return new UserSelectionConfiguratorCore(
                        _persistenceManager,
                        _changeTrackingService,
                        modelCreator,
                        modelCreator,
                        _textAppComponent, _commercialService, _waitingPopUpService, _localeAppComponent,
                        _dialogService, _userSelectionService);
                default:
                    // The unknown-type exception is thrown before any core is created.
                    throw new UserSelectorAccessoryChooserException("Unknown UserSelectorAccessoryChooserType.");
            }
        }
    }
}
