using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// The base view model for all pages.
    /// It keeps information which page the page is based on and which core should be used.
    /// It also provides core interface methods for easier access.
    /// </summary>
    public abstract class PageViewModel
        : CompositionViewModel
    {
        /// <summary>
        /// The path to the icon of the page
        /// </summary>
        private readonly string _iconPath;

        /// <summary>
        /// The text Id prefix, normally "PlantCofigurator"
        /// </summary>
        private readonly string _textIdPrefix;

        private readonly ITextProvider<string> _textProvider;

        /// <summary>
        /// Indicates whether this page is selected
        /// </summary>
        private bool _isSelected;

        private bool _showDescription;

        /// <summary>
        /// A page without an icon.
        /// </summary>
        protected PageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string textIdPrefix)
            : this(core, compositionModel, textIdPrefix, null)
        {
        }

        /// <summary>
        /// The base constructor of the pages
        /// This is needed e.g. to create dynamically pages
        /// </summary>
        /// <param name="core">The selection core</param>
        /// <param name="compositionModel">The model of the page</param>
        /// <param name="textIdPrefix">The text id prefix, normally "PlantCofigurator"</param>
        /// <param name="iconPath">The path to the icon of the page</param>
        protected PageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string textIdPrefix, string iconPath)
            : base(core, compositionModel)
        {
            _textIdPrefix = textIdPrefix;

            _iconPath = iconPath;

           // Resolved through the service locator, so a text provider must be registered before
           // any page is constructed.
           _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
        }

        /// <summary>
        /// Indicates that this page should have a special cloud style
        /// </summary>
        public virtual bool CloudStyle => false;

        /// <summary>
        /// The text-key for the description of the page
        /// </summary>
        public virtual string Description => _textIdPrefix + ".Page." + CompositionModel.Name + ".Description";

        /// <summary>
        /// Returns always true currently
        /// </summary>
        public virtual bool DisableIfInvisible => true;

        /// <summary>
        /// The path to the icon of the page
        /// </summary>
        public virtual string IconPath => _iconPath == null ? null : string.Format(_iconPath + "{0}.png", CompositionModel.Name);

        /// <summary>
        /// Indicates whether the page header should be displayed
        /// </summary>
        public bool IsHeaderVisible
        {
            get
            {
                // The provider appears to return the key itself when no text exists, so an
                // unchanged key counts as missing and the header is hidden.
                var text = _textProvider.GetText(Title);

                return !string.IsNullOrEmpty(text) && text != Title;
            }
        }

        /// <summary>
        /// Indicates whether this page is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Setting the same value does not call OnIsSelectedChanged again.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                // No PropertyChanged is raised for IsSelected here; derived pages react through
                // OnIsSelectedChanged.
                OnIsSelectedChanged();
            }
        }

        /// <summary>
        /// The text-key for the name of the page
        /// </summary>
        public virtual string Name => _textIdPrefix + ".Page." + CompositionModel.Name;

        /// <summary>
        /// The name of the page model
        /// </summary>
        public string PageModelName => CompositionModel.Name;

        /// <summary>
        /// Indicates whether this page is selectable
        /// </summary>
        public bool Selectable => CompositionModel.Visible;

        /// <summary>
        /// Indicates whether the description should be shown currently
        /// </summary>
        public virtual bool ShowDescription
        {
            get
            {
                return _showDescription;
            }
            set
            {
                _showDescription = value;
                RaisePropertyChanged(() => ShowDescription);
            }
        }

        /// <summary>
        /// The text-key for the title of the page
        /// </summary>
        public virtual string Title => _textIdPrefix + "." + CompositionModel.Name + ".Header";

        /// <summary>
        /// Indicates whether the page should be displayed
        /// </summary>
        public override bool Visible => DisableIfInvisible || Selectable;

        /// <summary>
        /// Gets the model of an option group
        /// </summary>
        /// <param name="groupName">The name of the option group</param>
        /// <returns>The model holding the option group</returns>
        protected UserSelectionConfiguratorComposition GetOptionGroup(string groupName)
        {
            // The cast throws if the named child is not a composition.
            return (UserSelectionConfiguratorComposition)Core.GetCompositionChild(CompositionModel, groupName);
        }

        /// <summary>
        /// Raises all needed property changes when a composition object changed
        /// </summary>
        /// <param name="sender">The sender object, always null</param>
        /// <param name="e">The argument object, always null</param>
        protected override void OnCompositionObjectChanged(object sender, Cyravex.ComponentModel.ObjectChangedEventArgs e)
        {
            base.OnCompositionObjectChanged(sender, e);

            // Visibility and error state are derived from the model, so they are raised again
            // whenever any composition object changes.
            RaisePropertyChanged(() => Selectable);
            RaisePropertyChanged(() => Visible);
            RaisePropertyChanged(() => HasErrors);
        }

        /// <summary>
        /// Handles the change of the selection status of the page
        /// </summary>
        protected virtual void OnIsSelectedChanged()
        {
        }
    }
}
