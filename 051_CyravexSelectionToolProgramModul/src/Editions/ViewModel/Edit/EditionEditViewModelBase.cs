/*
 * Abstract base for the edition editing pages. Each page holds the edition passed to its
 * constructor and an editions service resolved from the service locator when it is created. A page
 * names itself through ViewTextId and implements Load, HasChanges and Save against that shared
 * edition.
 */
namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit {
    using Business.SelectionTool.Services.Editions;
    using ServiceLocation;
    using Windows.Prism;

    internal abstract class EditionEditViewModelBase : ViewModelBase {
        protected readonly Edition Edition;
        protected readonly IEditionsService EditionsService = ServiceLocator.Current.GetInstance<IEditionsService>();

        /// <summary>
        /// Text ids that subclasses return from ViewTextId; DeviceTypesViewModel returns
        /// DeviceTypesTextId.
        /// </summary>
        protected string GeneralTextId = "Editions.Edit.General";
        protected string ArticlesTextId = "Editions.Edit.Articles";
        protected string DeviceTypesTextId = "Editions.Edit.DeviceTypes";
        protected string GraphicsTextId = "Editions.Edit.Graphics";
        protected string TextsTextId = "Editions.Edit.Texts";
        protected string ModulesTextId = "Editions.Edit.Modules";

        protected EditionEditViewModelBase(Edition edition) {
            Edition = edition;
        }

        public abstract string ViewTextId { get; }

        public abstract void Save();

        public abstract bool HasChanges();

        public abstract void Load();
    }
}
