/*
 * Catalog item view model that adds two commands on top of CatalogItemViewModel. RegistCommands
 * creates both DelegateCommands, RefreshCommands (also run from Refresh) raises their
 * CanExecuteChanged, and UnregistCommands sets them back to null. The variants command shows a
 * VariantsComparePopup through the IPopupService resolved in DefineServices. The direct-cloud
 * command runs a new VariantsCompareViewModel's OK command without showing any popup.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
	internal class DeviceFamilesViewModel : CatalogItemViewModel

    {
        #region services

		private IPopupService _popupService;

        #endregion



		#region constructors and destructors





		public DeviceFamilesViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)

		{
		}

		#endregion


		#region commands

		public DelegateCommand OpenDirectCloudCommand { get; set; }
		public DelegateCommand OpenVariantsCommand { get; set; }


		#endregion

		#region methods

		#region services





		protected override void DefineServices()

        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;
            // With no current locator the method returns early, and the popup service is not
            // resolved.
            if ((serviceLocator == null))

                return;



            _popupService = serviceLocator.GetInstance<IPopupService>();

		}

		private static void OnOpenDirectCloudCommandExecute()

        {

            var vm = new VariantsCompareViewModel();

			// Blocks until the task from the OK command finishes; the view model is then disposed
			// because it is never shown.
			vm.OkCommand.Execute().Wait();


			vm.Dispose();

		}

		private void OnOpenVariantsCommandExecute()
        {
			_popupService.Show<VariantsComparePopup>(new VariantsCompareViewModel());

		}

		#endregion

		public override void Refresh()
		{
			base.Refresh();

			RefreshCommands();

		}

		#region commands

		internal override void RefreshCommands()

		{

			base.RefreshCommands();

			// Null-conditional because the commands exist only between RegistCommands and
			// UnregistCommands.
			OpenVariantsCommand?.RaiseCanExecuteChanged();
			OpenDirectCloudCommand?.RaiseCanExecuteChanged();

		}

		internal override void RegistCommands()

		{
			base.RegistCommands();

			OpenVariantsCommand = new DelegateCommand(OnOpenVariantsCommandExecute);

			OpenDirectCloudCommand = new DelegateCommand(OnOpenDirectCloudCommandExecute);


		}

		internal override void UnregistCommands()
		{
			base.UnregistCommands();

			OpenVariantsCommand = null;

			OpenDirectCloudCommand = null;

		}

		#endregion

		#endregion
	}
}
