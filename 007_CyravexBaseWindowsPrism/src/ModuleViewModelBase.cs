/*
 * Module view model whose display name and description are looked up through a text provider
 * resolved from the service locator, keyed by the module name id. The constructor subscribes to
 * the provider's TextChanged event and fills both texts once immediately, so they are set before
 * any culture change; every later change reruns the lookup. Reset unhooks the handler, Refresh
 * hooks it again, and Dispose unhooks it and drops the provider.
 */
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using System.Globalization;

namespace Cyravex.Base.Windows.Prism
{
    public class ModuleViewModelBase : ViewModelBase
    {
       

        #region Properties

        #region ModuleName

        private string _moduleName;
        public string ModuleName
        {
            get { return _moduleName; }
            set
            {
                _moduleName = value;
                RaisePropertyChanged(() => ModuleName);
            }
        }

        #endregion


        #region ModuleDescription

        private string _moduleDescription;
        public string ModuleDescription
        {
            get { return _moduleDescription; }
            set
            {
                _moduleDescription = value;
                RaisePropertyChanged(() => ModuleDescription);
            }
        }
        #endregion

        #region ModuleNameId

        /// <summary>
        /// Readonly, so the lookup key can only be chosen at construction.
        /// </summary>
        private readonly string _moduleNameId;
        public string ModuleNameId
        {
            get { return _moduleNameId; }
        }
        #endregion

        #region TextProvider
        private ITextProvider<string> _textProvider;
        public ITextProvider<string> TextProvider
        {
            get
            {
                return _textProvider;
            }
        }

        #endregion

        #endregion

        #region Init

        public ModuleViewModelBase(string moduleNameId)
        {
            _moduleNameId = moduleNameId;
            //registriere auf textcorrect event           
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            // A missing provider fails construction rather than leaving later lookups to hit null.
            if (_textProvider == null)
            {
                throw new ServiceLocatorException("text provider not registered");
            }
            _textProvider.TextChanged += OnTextChanged;
            // Called with null because the initial lookup needs no culture; the base handler
            // ignores its argument.
            OnTextChanged(null);
        }

        #endregion        

        #region Methods

        public override void Dispose()
        {
            base.Dispose();
            if (_textProvider != null)
            {
                _textProvider.TextChanged -= OnTextChanged;
            }
            _textProvider = null;
            _moduleName = null;
        }

        public override void Reset()
        {
            base.Reset();
            if (_textProvider != null)
            {
                _textProvider.TextChanged -= OnTextChanged;
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            if (_textProvider != null)
            {
                // Removing before adding keeps this handler attached only once, even if Refresh
                // runs repeatedly.
                _textProvider.TextChanged -= OnTextChanged;
                _textProvider.TextChanged += OnTextChanged;
            }
        }

        #region OnTextChanged

        protected virtual void OnTextChanged(CultureInfo newCultureInfo)
        {
            // A null or empty id leaves ModuleName unchanged.
            if (!string.IsNullOrEmpty(_moduleNameId))
            {
                ModuleName = _textProvider.GetText(_moduleNameId);
            }

            var descriptionId = _moduleNameId + ".Description";
            var desc = _textProvider.GetText(descriptionId);
            // When the provider returns the key itself, that counts as no text. For example, with
            // id "Orders", the key "Orders.Description" coming back unchanged gives a null
            // description.
            if (desc == descriptionId)
            {
                desc = null;
            }
            ModuleDescription = desc;
        }

        #endregion                              

        #endregion
    }
}
