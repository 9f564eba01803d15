/*
 * Start page of the wizard. It builds the selection tree from the solution and mirrors each device
 * node's check state into the model's MigratableDevices. The constructor first copies every device
 * node's current state, then listens for IsChecked changes. The tree is exposed as a list with a
 * single root.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Collections;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
	public class StartPageViewModel : MigrationAreaViewModelBase
	{
		public StartPageViewModel(MigrationWizardModel migrationWizardModel)
		{
			MigrationWizardModel = migrationWizardModel;

			IsEnabled = true;
			Label = MigrationWizardModel.TextAppComponent.GetText("Migration.StartPage.Title");
			Icon = "System.png";

			var solution = MigrationWizardModel.SolutionGraph.GetSolution();
			var root =
				MigrationHelper.CreateTree<MigrationTreeViewItemViewModel>(solution, MigrationWizardModel.SolutionGraph);
			// DepthFlatten starts from the root's children, so the root itself is never
			// synchronized; of the nodes below it, only device nodes are kept.
			var devices = root.Children.DepthFlatten(c => c.Children)
				.Where(c => c.IsDevice)
				.OfType<MigrationTreeViewItemViewModel>();

			foreach (var device in devices)
			{
				SynchronizeStatus(device);
				device.PropertyChanged += OnDeviceChanged;
			}


			// Wrapping the root in a one-element list lets it bind as the tree's items.
			MigratableDevices = new List<MigrationTreeViewItemViewModel> {root};
		}

		public IEnumerable<MigrationTreeViewItemViewModel> MigratableDevices { get; }
		public MigrationWizardModel MigrationWizardModel { get; }

		private void OnDeviceChanged(object sender, PropertyChangedEventArgs e)
		{
			// The cast happens before the property filter, so any sender must implement
			// IMigrationTreeViewItem.
			var migrationTreeViewItem = (IMigrationTreeViewItem)sender;

			if (e.PropertyName != nameof(MigrationTreeViewItemViewModel.IsChecked))
			{
				return;
			}

			SynchronizeStatus(migrationTreeViewItem);
		}

		private void SynchronizeStatus(IMigrationTreeViewItem viewModel)
		{
			var migratableDevice =
				MigrationWizardModel.MigratableDevices.FirstOrDefault(m => m.Device.Id == viewModel.Id);

			if (migratableDevice != null)
			{
				migratableDevice.MigrateDevice = viewModel.IsChecked;
			}
		}
	}
}
