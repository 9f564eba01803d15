using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Connections;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.ActionFields.Fields;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image
{
	/// <summary>
	/// Factory for creating a IActionField from a defined context descriped by <see cref="ActionFieldMetaInfo"/>.
	/// </summary>
	public static class ActionFieldsFactory
	{
		//%COVERAGE_EXCLUDE_START%
		/// <summary>
		/// Create complete action connections from a device in the context used BackplaneBusPorts.
		/// </summary>
		/// <param name="metaInfo">Type <see cref="ActionFieldMetaInfo"/>. The context which is used to create the <see cref="IActionConnectionPresenter"/>.</param>
		/// <returns>Type of <see cref="IEnumerable{IActionConnectionPresenter}"/>. The list of all connections, which are created by the context. Or else an empty list.</returns>
		public static IEnumerable<IActionConnectionPresenter> GetActionConnections( ActionFieldMetaInfo metaInfo )
		{
			// Port markers are required here, unlike for action fields, because connections are
			// only drawn between existing ports; the slot is not needed since every slot of the
			// device is walked.
			if ( !PreCheckMetaInfos( metaInfo, false, true ) ) {
				return new List<IActionConnectionPresenter>();
			}

			var result = new List<IActionConnectionPresenter>();

			// Any context holding at least one bus port marker is treated as a backplane bus
			// context; without markers the empty list is returned.
			if ( IsEt200AlContextForActionConnections( metaInfo ) ) {
				return GetConnectionsEt200AlBackplaneBus( metaInfo );
			}
			return result;
		}

		public static IEnumerable<IActionFieldPresenter> GetActionFields( ActionFieldMetaInfo metaInfo )
		{
			// A slot is required because the markers belong to the module or rack placed in that
			// slot.
			if ( !PreCheckMetaInfos( metaInfo, true ) ) {
				return new List<IActionFieldPresenter>();
			}

			var result = new List<IActionFieldPresenter>();

			if ( IsEt200AlContextForActionFields( metaInfo ) ) {
				// One view model is created per bus port of the slot, and the loop index becomes
				// its port number, so the order of GetBackplaneBusPorts decides which index maps
				// to which port.
				for ( var i = 0; i < ActionFieldViewModel.GetBackplaneBusPorts( metaInfo, ActionFieldsTypes.BackplaneBusPort ).Count( ); i++ ) {
					result.Add( new BackplaneBusPortViewModel( metaInfo, i ) );
				}
				return result;
			}

			return result;
		}
		//%COVERAGE_EXCLUDE_END%

		/// <summary>
		/// Check whether all prerequiements for the selection of the right factory is given.
		/// </summary>
		/// <param name="metaInfo">Type <see cref="ActionFieldMetaInfo"/>. Context informations for creating a IActionField.</param>
		/// <returns>Type <see cref="bool"/>. <c>True</c> is the context is given, <c>False</c> else.</returns>
		private static bool PreCheckMetaInfos( ActionFieldMetaInfo metaInfo, bool withSlotCheck, bool withActionFieldsCheck = false )
		{

			if ( metaInfo == null ) {
				return false;
			}

			if ( metaInfo.SolutionGraph == null ) {
				return false;
			}

			if ( metaInfo.ProductService == null ) {
				return false;
			}

			if ( null == metaInfo.Device ) {
				return false;
			}

			if ( withSlotCheck && null == metaInfo.Slot ) {
				return false;
			}

			if ( withActionFieldsCheck ) {
				if ( metaInfo.ActionFields == null || !metaInfo.ActionFields.Any( ) ) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Resize the list of IActionField.
		/// </summary>
		/// <param name="connections">Type <see cref="IEnumerable{IActionField}"/>. The list of IActionField, which should be resized.</param>
		public static void ResizeActionConnection( IEnumerable<IActionConnectionPresenter> connections )
		{
			// Only concrete connection view models can be resized; other presenter implementations
			// are skipped silently.
			foreach ( var actionConnection in connections.OfType<ActionConnectionViewModel>( ) ) {
				actionConnection.Resize( );
			}
		}

		private static IEnumerable<BackplaneBusConnectionViewModel> GetBaSendEt200AlBackplaneBusConnection( ActionFieldMetaInfo metaInfo, IEnumerable<BackplaneBusPortViewModel> busPorts )
		{
			// The port list is shared with the caller and matched ports are removed from it; if a
			// non-list sequence is passed, a new empty list is used and nothing is connected.
			var ports = busPorts as IList<BackplaneBusPortViewModel> ?? new List<BackplaneBusPortViewModel>( );
			if ( null == metaInfo || !ports.Any( ) ) {
				return new List<BackplaneBusConnectionViewModel>( );
			}

			var result = new List<BackplaneBusConnectionViewModel>( );
			BackplaneBusPortViewModel baSendPort = null;
			BackplaneBusPortViewModel slotZeroPort = null;

			foreach ( var backplaneBusPort in ports ) {
				// Only the first port 0 of a "BA-Send" article is taken as the source; later
				// BA-Send ports fall through to the slot check.
				if ( null == baSendPort && null != backplaneBusPort.BusPortArticle && metaInfo.ProductService.IsMemberOfArticleGroup( ( backplaneBusPort ).BusPortArticle.Mlfb, "BA-Send" ) && ( backplaneBusPort ).PortNumber == 0 ) {
					baSendPort = backplaneBusPort;
				} else if ( backplaneBusPort.MetaInfo.Slot.SlotPositionInRack == 0 && ( backplaneBusPort ).PortNumber == 0 ) {
					slotZeroPort = backplaneBusPort;
					break;
				}

			}

			// Both ends are needed; a half found pair yields no connection and leaves the ports in
			// the list.
			if ( null == baSendPort || null == slotZeroPort ) {
				return new List<BackplaneBusConnectionViewModel>( );
			}

			// The last flag marks this as the BA-Send link, unlike the plain rack to rack and
			// interface module links.
			result.Add( new BackplaneBusConnectionViewModel( metaInfo, baSendPort, slotZeroPort, false, true ) );
			ports.Remove( baSendPort );
			ports.Remove( slotZeroPort );

			return result;
		}

		private static IEnumerable<IActionConnectionPresenter> GetConnectionsEt200AlBackplaneBus( ActionFieldMetaInfo metaInfo )
		{
			if ( null == metaInfo ) {
				return new List<IActionConnectionPresenter>( );
			}

			var result = new List<BackplaneBusConnectionViewModel>( );
			// A copy of the markers is used so that removing matched ports does not change the
			// markers held by the context.
			var ports = metaInfo.ActionFields.OfType<BackplaneBusPortViewModel>( ).ToList( );
			if ( !ports.Any( ) ) {
				return result;
			}

			Slot imSlot = null;
			foreach ( var rack in DeviceHelper.GetRacks( metaInfo.SolutionGraph, metaInfo.Device, false ) ) {
				foreach ( var slot in RackHelper.GetSlots( metaInfo.SolutionGraph, rack ) ) {
					// Each slot is paired with its predecessor, so the first slot of a rack, which
					// has none, is skipped.
					var preSlot = SlotHelper.GetPredecessorSlot( metaInfo.SolutionGraph, slot, true );
					if ( null == preSlot ) {
						continue;
					}
					var preModule = SlotHelper.GetModule( metaInfo.SolutionGraph, preSlot );
					if ( null == preModule ) {
						continue;
					}

					// A slot following an interface module is not wired here; the interface module
					// slot is remembered and wired later from its graph connections. When several
					// racks hold one, only the last found is kept.
					var imConnection = metaInfo.ProductService.GetArticleGroupNames( preModule.Mlfb ).Contains( "Interfacemodule" );
					if ( imConnection ) {
						imSlot = preSlot;
					} else if ( SlotHelper.HasModule( metaInfo.SolutionGraph, slot ) ) {
						// A plain link always runs from port 1 of the preceding slot to port 0 of
						// the current slot; ports used once are removed so they cannot join a
						// second link.
						var sourcePort = ports.FirstOrDefault( item => item.PortNumber == 1 && item.MetaInfo.Slot == preSlot );
						var targetPort = ports.FirstOrDefault( item => item.PortNumber == 0 && item.MetaInfo.Slot == slot );

						if ( null != sourcePort && null != targetPort ) {
							result.Add( new BackplaneBusConnectionViewModel( metaInfo, sourcePort, targetPort, false, false ) );
							ports.Remove( sourcePort );
							ports.Remove( targetPort );
						}
					}
				}
			}

			// Interface module links come before BA-Send links and only use ports left over from
			// the neighbour links, so this order decides which link gets a contested port.
			var imInvalidETConnectionResult = GetImEt200AlBackplaneBusConnection( metaInfo, ports, imSlot ).ToList( );
			if ( imInvalidETConnectionResult.Any( ) ) {
				result.AddRange( imInvalidETConnectionResult );
			}

			var baInvalidExtConnectionResult = GetBaSendEt200AlBackplaneBusConnection( metaInfo, ports ).ToList( );
			if ( baInvalidExtConnectionResult.Any( ) ) {
				result.AddRange( baInvalidExtConnectionResult );
			}

			return result;
		}

		private static IEnumerable<BackplaneBusConnectionViewModel> GetImEt200AlBackplaneBusConnection( ActionFieldMetaInfo metaInfo, IEnumerable<BackplaneBusPortViewModel> busPorts, Slot imSlot )
		{
			// As with BA-Send, a non-list sequence is replaced by an empty list and so produces no
			// connections.
			var ports = busPorts as IList<BackplaneBusPortViewModel> ?? new List<BackplaneBusPortViewModel>( );

			if ( null == imSlot || null == metaInfo || !ports.Any( ) ) {
				return new List<BackplaneBusConnectionViewModel>( );
			}

			var im = SlotHelper.GetModule( metaInfo.SolutionGraph, imSlot );
			var connections = ConnectionHelper.GetConnections( metaInfo.SolutionGraph, im, false, null ).ToList( );

			var result = new List<BackplaneBusConnectionViewModel>( );
			foreach ( var connection in connections ) {
				// Ports are matched by their number as text against the connection properties,
				// using the invariant culture so the digits do not depend on the user's locale.
				// The source must sit in the interface module slot; the target is found by its
				// article being the connection target.
				var actionSourcePort = ports.FirstOrDefault( item => item.PortNumber.ToString(CultureInfo.InvariantCulture) == GraphPropertiesHelper.GetStringPropery( connection, "SubSourceId" ) && item.MetaInfo.Slot == imSlot );
				var actionTargetPort = ports.FirstOrDefault( item => item.PortNumber.ToString( CultureInfo.InvariantCulture ) == GraphPropertiesHelper.GetStringPropery( connection, "SubTargetId" ) && item.BusPortArticle == ( Article )connection.Target );

				if ( actionSourcePort != null && actionTargetPort != null ) {
					var sourceRack = SlotHelper.GetRack( metaInfo.SolutionGraph, actionSourcePort.MetaInfo.Slot );
					var targetRack = SlotHelper.GetRack( metaInfo.SolutionGraph, actionTargetPort.MetaInfo.Slot );

					// The link is flagged when the two ends lie in different racks, for example
					// port 1 of an interface module in rack 0 joined to a module in rack 1.
					result.Add( new BackplaneBusConnectionViewModel( metaInfo, actionSourcePort, actionTargetPort, sourceRack != targetRack, false ) );
					ports.Remove( actionSourcePort );
					ports.Remove( actionTargetPort );
				}
			}
			return result;
		}

		/// <summary>
		/// Checks whether the given context is the context for import or export BackplaneBusPorts of an ET 200AL device.
		/// </summary>
		/// <param name="metaInfo">Type <see cref="ActionFieldMetaInfo"/>. The context to check.</param>
		/// <returns>Type <see cref="bool"/>. <c>True</c> if the context is the context for import or export BackplaneBusPorts of an ET 200AL device. <c>False</c> else.</returns>
		private static bool IsEt200AlContextForActionConnections( ActionFieldMetaInfo metaInfo )
		{
			if ( !metaInfo.ActionFields.OfType<BackplaneBusPortViewModel>( ).Any( ) ) {
				return false;
			}

			return true;
		}
		/// <summary>
		/// Checks whether the given context is the context for import or export BackplaneBusPorts of an ET 200AL device.
		/// </summary>
		/// <param name="metaInfo">Type <see cref="ActionFieldMetaInfo"/>. The context to check.</param>
		/// <returns>Type <see cref="bool"/>. <c>True</c> if the context is the context for import or export BackplaneBusPorts of an ET 200AL device. <c>False</c> else.</returns>
		private static bool IsEt200AlContextForActionFields( ActionFieldMetaInfo metaInfo )
		{
			// The module in the slot is preferred; an empty slot falls back to the rack the slot
			// belongs to.
			var selectedArticle = (Article)SlotHelper.GetModule( metaInfo.SolutionGraph, metaInfo.Slot ) ?? SlotHelper.GetRack( metaInfo.SolutionGraph, metaInfo.Slot );

			if ( null == selectedArticle ) {
				return false;
			}

			var deviceType = metaInfo.ProductService.GetDeviceTypesForArticle( selectedArticle.Mlfb ).FirstOrDefault( item => item.Name == "ET200_AL" );

			// An article that is not of the ET200_AL device type still qualifies when it belongs
			// to the "BA-Send" group.
			if ( null == deviceType ) {
				if ( !metaInfo.ProductService.IsMemberOfArticleGroup( selectedArticle.Mlfb, "BA-Send" ) ) {
					return false;
				}
			}

			if ( metaInfo.ActionFieldsType != ActionFieldsTypes.BackplaneBusPort ) {
				return false;
			}

			return true;
		}
	}
}
