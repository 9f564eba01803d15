/*
 * Recomputes the selectable IPC order numbers whenever the software controller or the IPC design
 * type changes. Execute reads the failsafe flag and the design type option, gets the matching
 * entries from GetCompatibleIpcs and writes them into the IPC option through the base class
 * helper.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CpuImIpcMlfbs : TriggeredAction
	{
		public CpuImIpcMlfbs(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "SoftwareController";
				yield return "IpcDesignType";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			List<string> availableCpuImIpcMlfbs = new List<string>();
			
			bool isFailsafe = StructureHelper.IsFailsafeSelected(model);
			UserSelectionConfiguratorOptionalString ipcDesignOption = StructureHelper.GetIpcDesignTypeOption(model);
			// The list stays empty unless the design type option is both visible and set, so a
			// hidden or blank design type leaves the IPC option with no available values.
			if (ipcDesignOption.Visible && ipcDesignOption.HasValue)
			{
				availableCpuImIpcMlfbs = GetCompatibleIpcs(ipcDesignOption.Value, isFailsafe);
			}

			UserSelectionConfiguratorOptionalString ipcDesignTypeOption = StructureHelper.GetIpcOption(model);
			SetAvailableValuesAndSelectValue(ipcDesignTypeOption, availableCpuImIpcMlfbs);
		}

		public List<string> GetCompatibleIpcs(string ipcDesignType, bool failsafe)
		{
			// Starts from the failsafe-dependent compatible set and keeps entries whose mapped
			// device type equals the design type. The ContainsKey filter runs first, so the
			// indexer in the next filter never sees an unmapped entry and cannot throw
			// KeyNotFoundException.
			var compatibleIpcs = InvalidIpcMlfbsForSoftwareControllerHelper.GetCompatibleIpcs(ServiceWrapper.ProductService, failsafe)
				.Where(ipc => DatabaseMappings.IpcToDeviceType.ContainsKey(ipc))
				.Where(ipc => DatabaseMappings.IpcToDeviceType[ipc] == ipcDesignType)
				.ToList();
			return compatibleIpcs;
		}
	}
}
