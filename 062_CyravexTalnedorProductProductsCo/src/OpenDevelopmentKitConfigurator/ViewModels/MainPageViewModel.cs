/*
 * Backs the open development kit main page, exposing the DownloadOrDvd option as a drop-down. It
 * registers with the change-tracking manager on Refresh, so updates refresh the page, and it
 * unregisters on Reset.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.DesignPatterns;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Windows.Prism;
using System;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.ViewModels
{
    public class MainPageViewModel : PageViewModel,IObserver
    {
        private readonly ProductsConfiguratorMetaInfos _metaInfos;

        public MainPageViewModel(
            IUserSelectionConfiguratorCore core,
            ProductsConfiguratorMetaInfos metaInfos) : base(core, core.GetPage("MainPage"), "OpenDevelopmentKitConfigurator")
        {
            _metaInfos = metaInfos;
        }

        /// <summary>
        /// ViewModel for the DownloadOrDvd option.
        /// </summary>
        [UserSelectionTextOption("DownloadOrDvd", OptionStringDisplayTypes.DropDown)]
        public TextOptionViewModel DownloadOrDvdOption { get; set; }

        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Updates are ignored while no composition model is bound.
            if (null != CompositionModel)
                Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Registration follows the base refresh, so an update that arrives afterwards
            // refreshes an already-current page.
            _metaInfos.ChangeTrackingService.Manager.Attach(this);
        }

        public override void Reset()
        {
            // Unregistering before the base reset stops updates from refreshing the page while it
            // is being reset.
            _metaInfos.ChangeTrackingService.Manager.Detach(this);

            base.Reset();
        }
    }
}
