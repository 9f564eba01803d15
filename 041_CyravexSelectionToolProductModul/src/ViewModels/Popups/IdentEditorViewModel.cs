/*
 * Edits the ident reader connections of the module found in a given slot, and derives from the
 * popup base in Cyravex.Windows.Prism.Popup rather than the configurator's BasePopupViewModel.
 * Readers is recomputed from the solution graph on every read. The create, modify and remove
 * commands run business commands that change the graph, then raise Readers so bindings rebuild the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Base.Prism.SelectionTool.Text;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Linq;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups.Details;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups.Details;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
	public class IdentEditorViewModel : Cyravex.Windows.Prism.Popup.BasePopupViewModel
	{
		#region constructors and destructors

	    private readonly Module _communicationModule;
	    /// <summary>
	    /// The reader limit for the module, fetched once in the constructor; HasMaxReaderCount
	    /// compares against it.
	    /// </summary>
	    private readonly int _maxReadersCount;

		public IdentEditorViewModel(Slot slot)
		{
			CreateIdentItem = new DelegateCommand(OnCreateIdentItemExecute);
			RemoveConnectionCommand = new DelegateCommand<Connection>(OnRemoveConnectionCommandExecute);
            ModifyConnectionCommand = new DelegateCommand<Connection>(OnModifyConnectionCommand);
		    _communicationModule = SlotHelper.GetModule(ServiceHelper.SolutionGraph, slot);
		    _maxReadersCount = IoLinkBusinessHelper.GetMaxReadersCount(ServiceHelper.ProductService, ServiceHelper.SolutionGraph, _communicationModule);
        }
        #endregion

        #region properties
        public DelegateCommand CreateIdentItem { get; set; }

	    /// <summary>
	    /// Enumerates Readers, which queries the graph again, and is true only when the count
	    /// exactly matches the limit.
	    /// </summary>
	    public bool HasMaxReaderCount => Readers.Count() == _maxReadersCount;

	    public DelegateCommand<Connection> ModifyConnectionCommand { get; set; }

	    /// <summary>
	    /// Built anew on each access: every incoming connection of type IdentCommunication becomes
	    /// a new IdentItemViewModel, so no items are kept between reads.
	    /// </summary>
	    public IEnumerable<IdentItemViewModel> Readers => ServiceHelper.SolutionGraph
	                                                                   .GetDirectIncomingConnections(_communicationModule, conn => conn.ConnectionType == "IdentCommunication")
	                                                                   .Select(connection => new IdentItemViewModel(connection));

	    public DelegateCommand<Connection> RemoveConnectionCommand { get; set; }

        private void OnCreateIdentItemExecute()
		{
		    var viewModel = new IdentItemChooserViewModel(_communicationModule);
		    ServiceHelper.PopupService.ShowModal<IdentItemChooserView>(viewModel);
		    // User closed popup and didn't selected a device
            if(viewModel.SelectedReader == null)
                return;

            var command = new ChangeIdentConnectionCommand
            {
                Reader = viewModel.SelectedReader.ReaderDevice,
                CommunicationModule = _communicationModule
            };
            ((CompositeCommand)command).Execute(null);
		    RaisePropertyChanged(() => HasMaxReaderCount);
            RaisePropertyChanged(()=>Readers);
       }

	    private void OnModifyConnectionCommand(Connection connection)
	    {
            var viewModel = new IdentItemChooserViewModel(_communicationModule);

            ServiceHelper.PopupService.ShowModal<IdentItemChooserView>(viewModel);
            // User closed popup and didn't selected a device
            if (viewModel.SelectedReader == null)
                return;

            // The old connection is removed only after a reader has been chosen, so cancelling the
            // chooser leaves it in place; the new connection is then added to the same module.
            var removeCommand = new RemoveIdentConnectionCommand
            {
                Connection = connection
            };
            ((CompositeCommand)removeCommand).Execute(null);
            var command = new ChangeIdentConnectionCommand
            {
                Reader = viewModel.SelectedReader.ReaderDevice,
                CommunicationModule = _communicationModule
            };
            ((CompositeCommand)command).Execute(null);
            RaisePropertyChanged(() => Readers);
        }

        private void OnRemoveConnectionCommandExecute(Connection connection)
        {
            var command = new RemoveIdentConnectionCommand
            {
                Connection = connection
            };
            ((CompositeCommand)command).Execute(null);
            // Both properties are raised because each is computed from the graph on read and holds
            // no cached value.
            RaisePropertyChanged(() => HasMaxReaderCount);
            RaisePropertyChanged(() => Readers);
        }

        #endregion
    }
}
