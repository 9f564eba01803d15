using System.Globalization;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
    /// <summary>
    /// Base for the areas of the details tab (article summary, article properties, check area) and
    /// the unplugged articles area. The header is the text of the id given to the constructor and
    /// follows the current culture.
    /// </summary>
    public abstract class DetailsViewModelBase : MdcBaseViewModel
    {
        #region Constructors

        protected DetailsViewModelBase(string headerTextId)
        {
            HeaderTextId = headerTextId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text of <see cref="HeaderTextId"/> in the current culture.
        /// </summary>
        public string Header
        {
            get { return ServiceHelper.LocaleText.GetText(HeaderTextId); }
        }

        public string HeaderTextId { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Called when the culture changes; derived areas refresh their texts after calling the base.
        /// </summary>
        internal virtual void OnLocalCultureChanged(CultureInfo currentCultur)
        {
            RaisePropertyChanged(() => Header);
        }

        /// <summary>
        /// Shows the area for the given object; the base ignores it and refreshes the area.
        /// </summary>
        public virtual void Refresh(object additionalInfos)
        {
            Refresh();
        }

        internal override void RegistEvents()
        {
            base.RegistEvents();
            ServiceHelper.CultureService.CultureChanged += OnLocalCultureChanged;
        }

        internal override void UnregistEvents()
        {
            base.UnregistEvents();
            ServiceHelper.CultureService.CultureChanged -= OnLocalCultureChanged;
        }

        #endregion
    }
}
