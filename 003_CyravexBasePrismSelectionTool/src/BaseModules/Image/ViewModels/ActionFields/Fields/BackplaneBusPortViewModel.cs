/*
 * Represents one numbered backplane-bus port on a module slot as a drag-and-drop target and
 * source. Construction sizes the port from the area list at index portNumber, then decides whether
 * it can offer and accept data, then creates RemoveConnectionCommand. Dragged data is an object
 * array of the port's module and port number; ReceiveData reads that array and runs a
 * ConnectBackplaneBusCommand with whichever side is an interface module as the interface. The
 * remove command's CanExecute fills _existingConnection, which Execute then reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Fields
{
	#region Using Directives

	#endregion

	/// <summary>
	/// ViewModel for an <see cref="ActionField"/> used for backplane bus port 'couplers'
	/// </summary>
	internal class BackplaneBusPortViewModel : ActionFieldViewModel
	{
		#region Fields

		/// <summary>
		/// Slot name compared against the predecessor slot to treat a port as first in its row.
		/// </summary>
		public const string InterfaceModuleSlotName = "0";

		private Module _busPortArticle;
		private bool _canReceiveData;
		/// <summary>
		/// Filled only by OnRemoveConnectionCommandCanExecute.
		/// </summary>
		private List<Connection> _existingConnection;
		private bool _hasData;
		private int _portNumber;

		#endregion

		#region Constructors and Destructor

		public BackplaneBusPortViewModel(ActionFieldMetaInfo metaInfo, int portNumber)
			: base(metaInfo)
		{
			_portNumber = portNumber;

			DefineActionFieldProperties();

			DefineDragAndDropInfos();
			RegistCommands();
		}

		#endregion

		#region Properties

		internal Article BusPortArticle
		{
			get { return _busPortArticle; }
		}

		public override object Data
		{
			// Drag payload read back by CanReceiveData and ReceiveData: first Article is the
			// module, first int is the port.
			get { return new object[] { _busPortArticle, _portNumber }; }
		}

		public override bool HasData
		{
			get { return _hasData; }
		}

		internal int PortNumber
		{
			get { return _portNumber; }
		}

		public DelegateCommand RemoveConnectionCommand { get; set; }


		#endregion

		#region Methods

		/// <summary>
		/// Accepts only when construction enabled receiving and the payload holds an Article other
		/// than this port's own module.
		/// </summary>
		public override bool CanReceiveData(object data)
		{
			if (!_canReceiveData)
			{
				return false;
			}

			object[] dateArray = data as object[];

			if (dateArray == null)
			{
				return false;
			}

			Article busModuleArticle = dateArray.OfType<Article>().FirstOrDefault();

			return busModuleArticle != null && busModuleArticle != _busPortArticle;
		}

		protected sealed override void DefineActionFieldProperties()
		{
			List<ActionFieldAreaViewModel> allBackplaneBusPorts =
				GetBackplaneBusPorts(MetaInfo, ActionFieldsTypes.BackplaneBusPort) as List<ActionFieldAreaViewModel>;

			if (allBackplaneBusPorts == null)
			{
				return;
			}

			// An index past the list leaves position and size at their defaults, e.g. two areas
			// and portNumber 2: 2 < 3 returns.
			if (allBackplaneBusPorts.Count < _portNumber + 1)
			{
				return;
			}

			ActionFieldAreaViewModel backplaneBusPort = allBackplaneBusPorts[_portNumber];
			DefinePortSize(backplaneBusPort);
		}

		private void DefineDragAndDropInfos()
		{
			// first determine if the backplanebus is in the first (rack) row
			_busPortArticle = MetaInfo.SolutionGraph.GetModule(MetaInfo.Slot);

			if (_busPortArticle != null)
			{
				bool isInterfacemodule =
					MetaInfo.ProductService.GetArticleGroupNames(_busPortArticle.Mlfb).Contains(
						"Interfacemodule");

				// Every port of an interface module both offers and accepts data.
				if (isInterfacemodule)
				{
					_hasData = true;
					_canReceiveData = true;
					return;
				}

				Slot predecessorSlot = MetaInfo.SolutionGraph.GetPredecessorSlot(MetaInfo.Slot, true);
				// Otherwise only port 0 is enabled, and only when there is no predecessor slot or
				// it is the slot named "0"; all other ports stay inert.
				if (predecessorSlot == null || predecessorSlot.Name == InterfaceModuleSlotName)
				{
					if (_portNumber == 0)
					{
						// when it is in the first row,
						// the first/main backplanebus port can receive data 
						// when no data is connected yet
						_hasData = true;
						_canReceiveData = true;
					}
				}
			}
		}

		private void DefinePortSize(ActionFieldAreaViewModel backplaneBusPort)
		{
			// Item1/Item2 are x/y for AreaPosition and width/height for AreaSize.
			X = backplaneBusPort.AreaPosition.Item1;
			Y = backplaneBusPort.AreaPosition.Item2;
			Height = backplaneBusPort.AreaSize.Item2;
			Width = backplaneBusPort.AreaSize.Item1;
			ActionFieldBackground = backplaneBusPort.ActionFieldHexColor;
			IsUserUsable = backplaneBusPort.IsUserUsable;
		}

		public override void Dispose()
		{
			base.Dispose();

			_busPortArticle = null;
			_hasData = false;
			_canReceiveData = false;
			// -1 matches no area index and no SubTargetId/SubSourceId string.
			_portNumber = -1;
		}

		private bool	OnRemoveConnectionCommandCanExecute()
		{
			if (_busPortArticle == null ||
				String.IsNullOrEmpty(_busPortArticle.Mlfb))
			{
				return false;
			}

			bool isInterfacemodule =
				MetaInfo.ProductService.GetArticleGroupNames(_busPortArticle.Mlfb).Contains(
					"Interfacemodule");

			// A non-interface module matches on SubTargetId, an interface module on SubSourceId;
			// port 1 compares against "1".
			if (!isInterfacemodule)
			{
				bool ischeckSource = true;
				_existingConnection = MetaInfo.SolutionGraph.GetConnections(_busPortArticle, ischeckSource).ToList();
				return _existingConnection.Any(item => item.GetStringPropery("SubTargetId") == _portNumber.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				bool ischeckSource = false;
				_existingConnection = MetaInfo.SolutionGraph.GetConnections(_busPortArticle, ischeckSource).ToList();
				return _existingConnection.Any(item => item.GetStringPropery("SubSourceId") == _portNumber.ToString(CultureInfo.InvariantCulture));
			}
		}

		private void OnRemoveConnectionCommandExecute()
		{
			var connectBackplaneBusCommand = new ConnectBackplaneBusCommand();

			bool isInterfacemodule =
				MetaInfo.ProductService.GetArticleGroupNames(_busPortArticle.Mlfb).Contains(
					"Interfacemodule");

			if (isInterfacemodule)
			{
				connectBackplaneBusCommand.InterfaceModulePortNumber = _portNumber;
				connectBackplaneBusCommand.InterfaceModule = _busPortArticle;
			}
			else
			{
				// For a non-interface module this reads the list left by the last CanExecute call,
				// so CanExecute must have run first.
				Connection firstExistingConnection = _existingConnection.FirstOrDefault();
				if (firstExistingConnection == null)
				{
					return;
				}

				// The connection's source side supplies the interface module and its port.
				connectBackplaneBusCommand.InterfaceModulePortNumber =
					Convert.ToInt32(firstExistingConnection.GetStringPropery("SubSourceId"));
				connectBackplaneBusCommand.InterfaceModule = firstExistingConnection.Source as Article;
			}

			// The command runs with no target, unlike the calls in ReceiveData that set one.
			connectBackplaneBusCommand.TargetModule = null;
			connectBackplaneBusCommand.Execute(null);
		}

		public override void ReceiveData(object data)
		{
			object[] dataArray = data as object[];

			if (dataArray == null)
			{
				return;
			}

			// Port number is the first boxed int in the payload; Convert.ToInt32 later unboxes it.
			object portNumber = dataArray.FirstOrDefault(item => item is int);
			if (portNumber == null)
			{
				return;
			}

			Article busModuleArticle = dataArray.OfType<Article>().FirstOrDefault();

			if (busModuleArticle == null)
			{
				return;
			}

			bool dataReceivedIsInterfacedule =
				MetaInfo.ProductService.GetArticleGroupNames(busModuleArticle.Mlfb).Contains(
					"Interfacemodule");

			// A dropped interface module becomes the interface and this port's module the target,
			// using the dropped port number.
			if (dataReceivedIsInterfacedule)
			{
				var connectBackplaneBusCommand = new ConnectBackplaneBusCommand
				{
					InterfaceModulePortNumber = Convert.ToInt32(portNumber),
					InterfaceModule = busModuleArticle,
					TargetModule = _busPortArticle
				};

				connectBackplaneBusCommand.Execute(null);
			}
			else
			{
				// Only when the current backplanebus is an interfacemodule ('coupler')
				// it is possible to connect to other modules
				bool isInterfacemodule =
					MetaInfo.ProductService.GetArticleGroupNames(_busPortArticle.Mlfb).Contains(
						"Interfacemodule");

				// If neither side is an interface module, nothing is connected.
				if (isInterfacemodule)
				{
					var connectBackplaneBusCommand = new ConnectBackplaneBusCommand
					{
						InterfaceModulePortNumber = _portNumber,
						InterfaceModule = _busPortArticle,
						TargetModule = busModuleArticle
					};

					connectBackplaneBusCommand.Execute(null);
				}
			}
		}

		/// <summary>
		/// Registers the commands.
		/// </summary>
		internal sealed override void RegistCommands()
		{
			base.RegistCommands();

			// Created in the constructor and set to null again by UnregistCommands.
			RemoveConnectionCommand = new DelegateCommand(OnRemoveConnectionCommandExecute, OnRemoveConnectionCommandCanExecute);
		}

		/// <summary>
		/// Unregists the commands.
		/// </summary>
		internal override void UnregistCommands()
		{
			base.UnregistCommands();

			RemoveConnectionCommand = null;
		}

		#endregion
	}
}
