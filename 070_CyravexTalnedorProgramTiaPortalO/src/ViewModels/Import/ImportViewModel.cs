/*
 * Drives the AML import popup. Refresh builds a fresh configurator as ContentPresenter and then
 * asks the user for a file. LoadAsync reads that file into the service wrapper's local solution
 * graph and header info, then sets SuccessfullyLoaded, which refreshes the content. When the
 * service wrapper raises DevicesCreated, statistics are recorded, the import log popup is shown
 * and the popup closes. The constructor subscribes to that event, and Reset removes the
 * subscription.
 */
using System.Collections.Generic;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Business.SelectionTool.Services;

using Cyravex.IO;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import.Popups;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Import.Popups;
using Cyravex.Windows.Prism;

using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;

using Cyravex.Windows.Prism.Popup;

using static Cyravex.Business.GlobalConstants;
using System;
using Cyravex.Logging;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import
{
	public class ImportViewModel : MasterViewModel
	{
		#region Private fields

		private ViewModelBase _contentPresenter;

		private bool _successfullyLoaded;
		#endregion

		#region Ctor

		public ImportViewModel(TiaPortalOpennessMetaInfo metaInfo, ServiceWrapper serviceWrapper)
			: base(metaInfo, serviceWrapper)
		{
			ServiceWrapper.DevicesCreated += OnDevicesCreated;
		}

		#endregion

		#region Properties

		public ViewModelBase ContentPresenter
		{
			get
			{
				return _contentPresenter;
			}

			set
			{
				_contentPresenter = value;
				RaisePropertyChanged(() => ContentPresenter);
			}
		}

		public bool SuccessfullyLoaded
		{
			get
			{
				return _successfullyLoaded;
			}

			set
			{
				_successfullyLoaded = value;

				// A true value refreshes the configurator so it picks up the newly loaded graph,
				// and false resets it. Both calls are skipped while ContentPresenter is still
				// null.
				if (_successfullyLoaded)
				{
					ContentPresenter?.Refresh();
				}

				if (!_successfullyLoaded)
				{
					ContentPresenter?.Reset();
				}

				RaisePropertyChanged(() => SuccessfullyLoaded);
			}
		}

		#endregion

		#region Methods

		private void Init()
		{
			ContentPresenter = new ImportConfiguratorMainViewModel(ApplicationModuleName, ServiceWrapper.UserSelectionService, ServiceWrapper);
		}

		#endregion

		private void OnDevicesCreated()
		{
			SetStatistics();

			ShowImportLogPopup();

			ClosePopup(PopupCloseStates.Default);
		}

		public override void Refresh()
		{
			base.Refresh();

			// Init must come first: LoadAsync sets SuccessfullyLoaded, which refreshes
			// ContentPresenter, so the configurator has to exist by then.
			Init();
			LoadAmlFile();
		}

		#region Load

		/// <summary>
		/// TIA Portal hands over the project as the AML file it wrote: the user chooses it, as the export asks for the
		/// file it writes. Cancelled, nothing is loaded.
		/// </summary>
		private async void LoadAmlFile()
		{
			System.Windows.Forms.FileDialog openDialog = ServiceWrapper.DialogService.CreateOpenFileDialog(
				Cyravex.Base.SelectionTool.GlobalConstants.TiaPortal.FileExtension, Cyravex.Base.SelectionTool.GlobalConstants.TiaPortal.FileType);

			// Short-circuit order: a cancelled dialog returns before any load, and a load that
			// returns true also returns. Only a confirmed file that fails to load reaches the
			// error popup.
			if (openDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || await LoadAsync(openDialog.FileName))
			{
				return;
			}

			var errorViewModel = new LoadFileErrorPopupViewModel();
			errorViewModel.Refresh();
			ServiceWrapper.PopupService.ShowModal<LoadFileErrorPopupView>(errorViewModel);
			errorViewModel.Reset();
		}

		/// <summary>
		/// Imports the AML file into the local solution graph that the import configurator works on; false when the
		/// file holds no project or can't be read (logged).
		/// </summary>
		public async System.Threading.Tasks.Task<bool> LoadAsync(string amlFilePath)
		{
			try
			{
				using (var stream = System.IO.File.OpenRead(amlFilePath))
				using (var informations = await ServiceWrapper.ProjectImportExportService.ImportAsync(stream))
				{
					// A null result, or a result without an import graph, leaves the graph, the
					// header info and the flag untouched.
					if (informations?.ImportGraph != null)
					{
						ServiceWrapper.LocalSolutionGraph = informations.ImportGraph;
						ServiceWrapper.HeaderInfos = informations.WriterHeaderInfo;
						SuccessfullyLoaded = true;
					}
				}
			}
			catch (Exception exception)
			{
				ServiceWrapper.Logger.Error(exception, this);
			}

			return SuccessfullyLoaded;
		}

		#endregion

		public override void Reset()
		{
			ContentPresenter?.Reset();
			// This pairs with the subscription in the constructor; Refresh does not subscribe
			// again.
			ServiceWrapper.DevicesCreated -= OnDevicesCreated;

			base.Reset();
		}

		#region statistics

		private void SetStatistics()
		{
			var headerInfos = ServiceWrapper.HeaderInfos;

			// Without header info, no statistics event is recorded.
			if (string.IsNullOrEmpty(headerInfos))
			{
				return;
			}

			try
			{
				var statistics = new Dictionary<string, string> { { "Source", headerInfos } };
				ServiceWrapper.StatisticsService.RecordAsync(StatisticsEventIds.ProjectImportAmlTiaFinished,
															 statistics);
			}
			catch (System.Exception exception)
			{
				// A failed statistics call is logged only as a warning, wrapped with the original
				// exception as its inner exception, and the device-creation flow continues.
				ServiceWrapper.Logger.Warning(
					new TiaPortalOpennessException(
						string.Format("Create statistics failed. Look at inner exception: {0}", exception), exception),
					this);
			}
		}

		#endregion

		#region ImportLog

		private void ShowImportLogPopup()
		{
			string logfilePath = MetaInfo.ImportLogFilePath;

			if (string.IsNullOrEmpty(logfilePath))
			{
				return;
			}

			var localSolutionGraph = ServiceWrapper.LocalSolutionGraph;
			// The result graph is written to the log path before the popup is shown, so the file
			// the popup points to holds this import's result.
			ServiceWrapper.ProjectImportExportService.LogResultGraph(localSolutionGraph, logfilePath);

			var viewModel = new ImportLogViewModel(logfilePath, ServiceWrapper.Logger);
			viewModel.Refresh();
			ServiceWrapper.PopupService.ShowModal<ImportLogPopup>(viewModel);
			viewModel.Reset();
		}

		#endregion
	}
}
