/*
 * Abstract base for numeric tile list elements: it keeps the service wrapper given at construction
 * and declares what each tile must supply, namely accessories, a factor option, an Mlfb option, an
 * image presenter and whether the remove button shows.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    using Core;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using ValueObjects;

    public abstract class TileNumericListElementBaseViewModel : ListElementViewModel
    {
        #region Constructors

        /// <summary>
        /// The service wrapper is kept only here; ListElementViewModel receives just the core and
        /// the list element model.
        /// </summary>
        protected TileNumericListElementBaseViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, ServiceWrapperBase serviceWrapper) : base(core, listElementModel)
        {
            ServiceWrapper = serviceWrapper;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Not created here; whoever builds the tile assigns it.
        /// </summary>
        public DelegateCommand ChangeCommand { get; set; }

        public ServiceWrapperBase ServiceWrapper { get; }

        public abstract ObservableUserSelectionList Accessories { get; set; }

        public abstract NumberOptionViewModel FactorOption { get; set; }

        public abstract object ImagePresenter { get; }

        public abstract TextOptionViewModel MlfbsOption { get; set; }

        public abstract bool ShowRemoveButton { get; }

        #endregion Properties
    }
}
