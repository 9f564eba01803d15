using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Locale;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    /// <summary>
    /// Represents the ViewModel of the filter edit views.
    /// </summary>
    internal abstract class FilterPresenterViewModel : ViewModelBase
    {
        #region Fields

        internal readonly CatalogItem CatalogItem;

        private ObservableCollection<CatalogFilterItem> _filterItems;

        internal ILocaleAppComponent LocaleAppComponent;

        internal ITextProvider<string> TextProvider;

        #endregion

        #region Events
        /// <summary>
        /// Occurs when the filter item list has changed.
        /// </summary>
        public event Action FilterItemsChanged;

        /// <summary>
        /// Occurs when the filter item list is changing.
        /// </summary>
        public event Action FilterItemsChanging;

        /// <summary>
        /// Occurs when the filter succeeded.
        /// </summary>
        public event Action FilterSuccess;
        #endregion

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        protected FilterPresenterViewModel(CatalogItem catalogItem)
        {
            // The constructor calls three virtual steps in a fixed order: services first, then
            // commands, then InitFilter, which in derived classes relies on the services. These
            // overrides run before any derived constructor body, so derived fields set there are
            // not yet assigned.
            CatalogItem = catalogItem;

            // If no service locator is current, the services stay null and Dispose skips the
            // TextProvider unsubscribe.
            DefineServices();

            RegistCommands();

            InitFilter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the CreationByFilter expression
        /// </summary>
        /// <value>
        /// An <see cref="System.Action" /> expression
        /// </value>
        public Action CreationByFilterFunc
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the available filter items.
        /// </summary>
        /// <value>
        /// A list with all available <see cref="CatalogFilterItem" />.
        /// </value>
        public ObservableCollection<CatalogFilterItem> FilterItems
        {
            // Created lazily on first access, so the getter never returns null even before
            // InitFilter has run.
            get { return _filterItems ?? (_filterItems = new ObservableCollection<CatalogFilterItem>()); }
        }

        /// <summary>
        /// The base counts no active options; derived filters override this.
        /// </summary>
        public virtual int ActiveFilterCount => 0;

        /// <summary>
        /// Gets or sets the ResetCategoryCommand.
        /// </summary>
        /// <value>
        /// The ResetCategoryCommand.
        /// </value>
        public DelegateCommand<SelectionCategory> ResetCategoryCommand
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Defines the application services for the filter logic usage.
        /// </summary>
        internal virtual void DefineServices()
        {
            var serviceLocator = ServiceLocation.ServiceLocator.Current;
            if (null == serviceLocator)
            {
                return;
            }

            TextProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            // This subscription keeps the view model reachable from the text provider until
            // Dispose removes it.
            TextProvider.TextChanged += OnCurrentCulturChanged;
            
            LocaleAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
        }

        public override void Dispose()
        {
            base.Dispose();

            UnregistCommands();

            if (null != TextProvider)
            {
                // Must mirror the subscription in DefineServices, or the provider keeps calling
                // into a disposed view model.
                TextProvider.TextChanged -= OnCurrentCulturChanged;
            }
        }

        /// <summary>
        /// filter can change this method to notify change CurrentCulture
        /// </summary>
        internal virtual void OnCurrentCulturChanged(CultureInfo newCultureInfo)
        {
        }

        /// <summary>
        /// Raises the FilterSuccess event.
        /// </summary>
        internal void RaiseFilterSuccess(Action creationByFilterFunc)
        {
            // The action is stored before the event is raised so that handlers reading
            // CreationByFilterFunc see the new value.
            CreationByFilterFunc = creationByFilterFunc;
            FilterSuccess?.Invoke();
        }

        /// <summary>
        /// Raises the OptionChanged event.
        /// </summary>
        internal void RaiseOptionChanged()
        {
            FilterItemsChanged?.Invoke();
        }

        /// <summary>
        /// Raises the OptionChanging event.
        /// </summary>
        internal void RaiseOptionChanging()
        {
            FilterItemsChanging?.Invoke();
        }

        /// <summary>
        /// Refreshes the commands.
        /// </summary>
        internal virtual void RefreshCommands()
        {
            // The null check covers calls made after UnregistCommands has cleared the command.
            ResetCategoryCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Represents the command registration logic.
        /// </summary>
        internal virtual void RegistCommands()
        {
            // Resetting is always allowed; the handler itself ignores a null category.
            ResetCategoryCommand = new DelegateCommand<SelectionCategory>(OnResetCategoryCommandExecute,
                category => true);
        }

        /// <summary>
        /// Represents the command unregistration logic.
        /// </summary>
        internal virtual void UnregistCommands()
        {
            // After this, RefreshCommands does nothing and bindings see a null command.
            ResetCategoryCommand = null;
        }

        /// <summary>
        /// Represents the defined logic for initializing the filter.
        /// </summary>
        protected abstract void InitFilter();

        /// <summary>
        /// Represents the defined logic to reset a given category.
        /// </summary>
        /// <param name="category">
        /// The category to reset as <see cref="SelectionCategory" />.
        /// </param>
        protected abstract void OnResetCategoryCommandExecute(SelectionCategory category);

        public abstract void ResetFilter();

        #endregion
    }
}
