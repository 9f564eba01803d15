/*
 * Exports the solution graph to an AML file the user chooses. RegistCommands binds ExportCommand,
 * and executing it asks for a save path, starts ProcessExport and closes the popup. ProcessExport
 * builds ExportSettings with a fixed writer header, writes the export stream to the chosen path
 * and records a statistics event. Any exception is logged and shown in a modal error popup.
 */
using System;
using System.Windows.Forms;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Base.ValueObjects;

using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;

using static Cyravex.Business.GlobalConstants;

using Cyravex.IO;

using Cyravex.SelectionTool.Platform.AutomationMl.ValueObjects;

using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Export.Popups;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Export.Popups;

using Cyravex.Windows.Prism.Popup;


namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Export
{
	internal class ExportViewModel: MasterViewModel
	{
		private readonly ServiceWrapper _serviceWrapper;
		#region Consts

		/// <summary>
		/// These four constants fill the WriterHeader of every export.
		/// </summary>
		public const string WriterNameTst = "TIA Selection Tool";

		public const string WriterId = "FED65893-2424-4D18-96D1-BF30D6877D86:V1.0";

		public const string WriterVendor = "Siemens AG";

		public const string WriterVendorUrl = "www.siemens.com";

		#endregion

		public ExportViewModel(TiaPortalOpennessMetaInfo metaInfo, ServiceWrapper serviceWrapper)
			: base(metaInfo, serviceWrapper)
		{
			_serviceWrapper = serviceWrapper;
			// Defaults to true, so accessories stay out of the export until the user clears this
			// flag.
			TiaPortalChecked = true;
		}

		#region Properties

		/// <summary>
		/// Inverse of TiaPortalChecked: true only when that flag is cleared.
		/// </summary>
		private bool AccessoriesShouldBeExported
		{
			get
			{
				return !TiaPortalChecked;
			}
		}

		public DelegateCommand ExportCommand { get; set; }

		private string ExportPath { get; set; }

		public bool TiaPortalChecked { get; set; }

		#endregion

		#region Command relays

		private static bool OnExportCommandCanExecute()
		{
			return true;
		}

		private void OnExportCommandExecute()
		{
			FileDialog saveDialog = ServiceWrapper.DialogService.CreateSaveFileDialog("aml", "AML");

			DialogResult saveResult = saveDialog.ShowDialog();

			if (saveResult == DialogResult.OK)
			{
				ExportPath = saveDialog.FileName;

				ProcessExport();
			}

			// Runs whether the dialog was confirmed or cancelled. ProcessExport is async void and
			// is not awaited, so the popup closes before the export has finished.
			ClosePopup(PopupCloseStates.Default);
		}

		#endregion
		

		private async void ProcessExport()
		{
			try
			{
				var exportSettings = new ExportSettings
				{
					ExportAccessories = AccessoriesShouldBeExported,
					ExportFilePath = ExportPath,
					SolutionGraph = ServiceWrapper.SolutionGraph,
					WriterHeader = new WriterHeader
					{
						Name = WriterNameTst,
						Id = WriterId,
						Vendor = WriterVendor,
						VendorUrl = WriterVendorUrl,
					},
				};

				// The export result is disposed after its stream is written to ExportPath and the
				// statistics event is recorded with the writer header info as its source.
				using (IImportExportInformations projectInformation = await ServiceWrapper.ProjectImportExportService.ExportAsync(exportSettings))
				{
					projectInformation.ExportStream.ToFile(ExportPath);

					// Record event
					var statisticsData = new System.Collections.Generic.Dictionary<string, string>
					{
						{ "Source", projectInformation.WriterHeaderInfo},
					};

					ServiceWrapper.StatisticsService.RecordAsync(StatisticsEventIds.ProjectExportAmlTiaFinished, statisticsData);
				}
			}
			catch (Exception ex)
			{
				_serviceWrapper.Logger.Error(ex, this);
				// The error popup view model is refreshed before it is shown and reset after
				// ShowModal returns.
				var viewModel = new ExportErrorPopupViewModel();
				viewModel.Refresh();
				_serviceWrapper.PopupService.ShowModal<ExportErrorPopupView>(viewModel);
				viewModel.Reset();
			}
		}

		protected override void RegistCommands()
		{
			base.RegistCommands();

			// The command is created here and set to null in UnregistCommands, so it exists only
			// while commands are registered.
			ExportCommand = new DelegateCommand(OnExportCommandExecute, OnExportCommandCanExecute);
		}

		protected override void UnregistCommands()
		{
			base.UnregistCommands();

			ExportCommand = null;
		}
	}
}
