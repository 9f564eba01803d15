/*
 * Binds an ASI system configuration to the view. Text options and the Slaves list are tied to
 * engine entries through the selection attributes. The modify command opens a transaction and runs
 * a chooser seeded from the given row. It writes a non-null result into that row, or into a newly
 * created list element, then closes the transaction. The remove command deletes the row's list
 * element through the core.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels
{
	public class AsiSystemViewModel : CompositionViewModel
	{
		public AsiSystemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel)
		{
			ModifyArticleCommand = new DelegateCommand<SlaveRowViewModel>(OnModifyArticleCommandExecute);
			RemoveArticleCommand = new DelegateCommand<SlaveRowViewModel>(OnRemoveArticleCommandExecute);
		}

		[UserSelectionTextOption("AsiMasterMlfb")]
		public TextOptionViewModel AsiMasterMlfbOption { get; set; }

		[UserSelectionTextOption("AsiPowerSupplyMlfb")]
		public TextOptionViewModel PowerSupplyMlfbOption { get; set; }

		[UserSelectionTextOption("AsiMasterDeviceType")]
		public TextOptionViewModel AsiMasterDeviceTypeOption { get; set; }

		[UserSelectionTextOption("AsiPowerSupplyType", OptionStringDisplayTypes.HtmlText)]
		public TextOptionViewModel PowerSupplyTypeOption { get; set; }

		[UserSelectionTextOption("AsiDataDecouplingMlfb")]
		public TextOptionViewModel DataDecouplingMlfbOption { get; set; }

		[UserSelectionTextOption("AsiDataCouplingType", OptionStringDisplayTypes.HtmlText)]
		public TextOptionViewModel AsiDataCouplingTypeOption { get; set; }
		
		[UserSelectionTextOption("ErrorMessage", OptionStringDisplayTypes.Comment, online: false)]
		public TextOptionViewModel ErrorMessageOption { get; set; }

		[UserSelectionList("Slaves")]
		public ObservableUserSelectionList Slaves { get; set; }
		
		private bool _showDescription;

		public bool ShowDescription
		{
			get
			{
				return _showDescription;
			}
			set
			{
				_showDescription = value;
				RaisePropertyChanged(() => ShowDescription);
			}
		}

		public DelegateCommand<SlaveRowViewModel> ModifyArticleCommand { get; }
		public DelegateCommand<SlaveRowViewModel> RemoveArticleCommand { get; }

		private void OnModifyArticleCommandExecute(SlaveRowViewModel module)
		{
			Core.OpenTransaction(); //SingleTransaction because all lines are independent from each other for now
			var previousMlfb = module?.MlfbOption?.SelectedValue;
			// Without a row, the chooser starts with no previous number and a count of 1. A row
			// with no count selected also falls back to 1.
			var slaveChooser = new AsiSlaveChooserViewModel(previousMlfb, module?.CountOption?.SelectedValue ?? 1);

			// A null result changes nothing, but the transaction opened above is still closed
			// below.
			if(slaveChooser.Result != null)
			{
				if (module != null)
				{
					module.UpdateSlaves(slaveChooser.Result);
				}
				else
				{
					// A null row means a new slave line. A fresh element is created in the Slaves
					// list, wrapped in a row view model and refreshed before the chosen slaves are
					// written into it.
					var newModule = new SlaveRowViewModel(Core, Slaves.CreateNewElement());
					newModule.Refresh();
					newModule.UpdateSlaves(slaveChooser.Result);
				}
			}
			Core.CloseTransaction();
		}

		private void OnRemoveArticleCommandExecute(SlaveRowViewModel module)
		{
			// A null parameter, such as from a binding without a row, does nothing.
			if (module == null) return;

			Core.RemoveListElement(module.ListElementModel);
		}
	}
}
