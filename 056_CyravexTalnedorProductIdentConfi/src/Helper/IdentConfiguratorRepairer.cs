/*
 * Repairs the stored user selections of identification-system devices in a solution graph.
 * MustRepairSolutionGraph picks the devices, then AddNewKeys and RemoveOldKeys queue deferred
 * actions instead of changing anything at once. The caller gets null when no action was queued,
 * otherwise one action that runs every add action before every remove action. Each remove action
 * reads the selections again when it runs, so it sees the keys the add actions have just written.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
	using Cyravex.Business.Model;
	using Cyravex.Business.SelectionTool.Helper;
	using Cyravex.Business.SelectionTool.Model;
	using Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public static class IdentConfiguratorRepairer
	{
		private static void AddNewKeys(List<Device> devices, List<Action> repairActions)
		{
			foreach (Device device in devices)
			{
				object property = device.GetProperty("UserSelections");
				if (property == null)
				{
					continue;
				}
				List<KeyValuePair<string, string>> userSelections = UserSelectionPersistenceHelper.GetUserSelections(device, null, "UserSelections").ToList();
				List<string> keys = new List<string>();
				// EndsWith on the full dotted key means the key counts as present under any
				// prefix, so it is not added twice.
				if (!userSelections.Any((KeyValuePair<string, string> item) => item.Key.EndsWith("AntennaCount")))
				{
					keys.Add("RfidConfigurator.TransponderAndReaderPage.AntennaCount");
				}
				if (!userSelections.Any((KeyValuePair<string, string> item) => item.Key.EndsWith("ReaderCommunicationType")))
				{
					keys.Add("RfidConfigurator.CommunicationPage.ReaderCommunicationType");
				}
				// An action is queued for every device that has the property, even when keys is
				// empty, so the property is still written back then, just without new keys.
				repairActions.Add(() => AddUserSelections(device, userSelections, keys));
			}
		}

		private static void AddUserSelections(Device device, List<KeyValuePair<string, string>> userSelectionsPairs, IEnumerable<string> keys)
		{
			IList<KeyValuePair<string, string>> userSelections = userSelectionsPairs ?? new List<KeyValuePair<string, string>>();
			// A device whose stored list is empty is left untouched, so keys are only added next
			// to existing selections.
			if (!userSelections.Any())
				return;

			foreach (var key in keys)
			{
				// New keys get a null value and are appended in place to the list read in
				// AddNewKeys.
				userSelections.Add(new KeyValuePair<string, string>(key, null));
			}

			var userSelectionProperty = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
			device.SetProperty("UserSelections", userSelectionProperty, true);
		}

		public static Action MustRepairSolutionGraph(ISolutionGraph graph, string fileVersion)
		{
			if (graph == null)
			{
				throw new ArgumentNullException("graph");
			}
			if (string.IsNullOrEmpty(fileVersion))
			{
				throw new ArgumentNullException("fileVersion");
			}
			List<Device> devices = (from device in graph.GetIdentifiables<Device>()
			where DeviceTypes.IdentificationSystems.All.Contains(device.ProductType)
			select device).ToList();
			List<Action> repairActions = new List<Action>();
			AddNewKeys(devices, repairActions);
			// The add actions are queued first, so they run before the removals.
			RemoveOldKeys(devices, repairActions);
			if (!repairActions.Any())
			{
				// This happens only when no chosen device has a UserSelections property, since
				// AddNewKeys queues one action for each such device.
				return null;
			}
			return delegate
			{
				repairActions.ForEach(delegate(Action action)
				{
					action();
				});
			};
		}

		private static void RemoveOldKeys(IEnumerable<Device> transponders, ICollection<Action> repairActions)
		{
			foreach (Device transponder in transponders)
			{
				object property = transponder.GetProperty("UserSelections");
				if (property == null)
				{
					continue;
				}
				List<KeyValuePair<string, string>> userSelections = UserSelectionPersistenceHelper.GetUserSelections(transponder, null, "UserSelections").ToList();
				// This check uses substring matching, while RemoveUserSelections matches the old
				// keys by their last name part, so a device can be queued here and still keep some
				// of these keys.
				if (userSelections.Any((KeyValuePair<string, string> pair) => pair.Key.Contains("CommunicationType") || pair.Key.Contains("IoLinkMasterModuleMlfb") || pair.Key.Contains("DirectSwitchConnection")))
				{
					repairActions.Add(delegate
					{
						// Selections are read when the action runs, not when it is queued, so the
						// removal works on the list the add action wrote.
						RemoveUserSelections(transponder, UserSelectionPersistenceHelper.GetUserSelections(transponder, null, "UserSelections").ToList());
					});
				}
			}
		}

		private static void RemoveUserSelections(IBusinessObject device, IEnumerable<KeyValuePair<string, string>> userSelectionsPairs)
		{
			// ToList yields an IList here; any other sequence would become an empty list, and then
			// nothing would be written.
			IList<KeyValuePair<string, string>> userSelections = userSelectionsPairs as IList<KeyValuePair<string, string>> ?? new List<KeyValuePair<string, string>>();
			if (!userSelections.Any<KeyValuePair<string, string>>())
			{
				return;
			}
			foreach (string oldKey in IdentPlantStructureNames.OldKeys.All)
			{
				// Only the first pair whose last name part is the old key is removed, so a new key
				// such as ReaderCommunicationType stays. When nothing matches, FirstOrDefault
				// returns a default pair and removing it leaves the list unchanged.
				KeyValuePair<string, string> keyValuePair = userSelections.FirstOrDefault((KeyValuePair<string, string> item) => item.Key == oldKey || item.Key.EndsWith("." + oldKey));
				userSelections.Remove(keyValuePair);
			}
			// The remaining pairs are formatted back and written with the same SetProperty call
			// the add step uses.
			string formattedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
			device.SetProperty("UserSelections", formattedUserSelections, true);
		}
	}
}
