/*
 * Abstract tile for a numeric list element that also exposes a component: subclasses supply the
 * component's text option and its display text, and the constructor passes its arguments unchanged
 * to TileNumericListElementBaseViewModel.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    using Core;
    using Model;

    public abstract class TileNumericComponentBaseViewModel : TileNumericListElementBaseViewModel
    {
        #region Constructors


        public TileNumericComponentBaseViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, ServiceWrapperBase serviceWrapper) : base(core, listElementModel, serviceWrapper)
        {
        }

        #endregion Constructors

        #region Properties

        public abstract TextOptionViewModel ComponentOption { get; set; }

        public abstract string ComponentText { get; }

        #endregion Properties
    }
}
