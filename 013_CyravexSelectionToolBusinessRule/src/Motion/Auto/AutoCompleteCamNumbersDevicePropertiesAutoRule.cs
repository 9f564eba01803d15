/*
 * Keeps a motion-enabled device's CamTrackNumber and CamOcNumber properties consistent with each
 * other. OnDeviceSelected only queues each matching device graph in WhenResults, so all the work
 * happens in Then. Then may reset both values to zero when the change-tracking recording shows the
 * user replaced a positive cam value. Otherwise it raises CamOcNumber to at least CamTrackNumber
 * and CamTrackNumber to at least the ceiling of CamOcNumber / 32. A passed fact is inserted after
 * the loop, whether or not any property changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Transaction;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Motion.Auto
{
	/// <summary>
	/// Complete minimal CAM Track and CAM OC number as defined by technical decision
	/// </summary>
	public class AutoCompleteCamNumbersDevicePropertiesAutoRule : BaseDeviceAutoRule
	{
		/// <summary>
		/// Number of CAM OCs that fit in one CAM track, used as the divisor when deriving the
		/// minimum track count.
		/// </summary>
		private static readonly ValueWithUnit MaxCamOcNumberInCamTrack = ValueWithUnit.Create(32, Unit.Number);

		/// <summary>
		/// Main constructor.
		/// </summary>
		public AutoCompleteCamNumbersDevicePropertiesAutoRule()
		{
			RuleType = "Auto";
		}

		/// <summary>
		/// Checks to see which cam numbers are user selected and determines if the user selected
		/// values can be reset.
		/// </summary>
		/// <returns>True if the cam numbers can de reset to zero.</returns>
		private static bool CanResetUserSelectedValues(IList<object> recordedObjects)
		{
			if (! recordedObjects.Any())
			{
				return false;
			}

			// Only the first recorded entry is examined, and below only its first Replace event.
			var firstRecordedEntry = recordedObjects.First() as IList<object>;
			if (firstRecordedEntry == null)
			{
				return false;
			}

			var collectionChangedList = firstRecordedEntry.OfType<NotifyCollectionChangedEventArgs>()
				.Where(args => args.Action == NotifyCollectionChangedAction.Replace)
				.ToList();

			if (! collectionChangedList.Any())
			{
				return false;
			}

			var newItems = collectionChangedList.First().NewItems;
			var oldItems = collectionChangedList.First().OldItems;
			if (newItems.Count != oldItems.Count)
			{
				return false;
			}

			for (var i = 0; i < newItems.Count; i++)
			{
				// Old items are cast directly to KeyValuePair<string, object>, so any other item
				// type throws here.
				var key = ((KeyValuePair<string, object>)oldItems[i]).Key;
				var value = ((KeyValuePair<string, object>)oldItems[i]).Value;

				if (key != "CamTrackNumber" && key != "CamOcNumber")
				{
					continue;
				}

				// A value that is not a string or not an integer leaves resultNumber at 0, so it
				// is treated as not user-selected.
				int.TryParse(value as string, out var resultNumber);

				if (resultNumber > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Get all recorded objects which concern the device.
		/// </summary>
		private IEnumerable<object> GetDeviceRecordedObjects(Device device)
		{
			// Each recorded object must be an IEnumerable<object>. Entries are kept when they
			// contain any Device whose Id equals the given device's Id.
			return FactLocator.ResolveGlobal<IChangeTrackingService>().Manager.Transaction.RecordingStrategy.RecordedObjects
				.Cast<IEnumerable<object>>()
				.ToList()
				.Select(list => list.ToList())
				.Select(recordedObject => new
				{
					recordedObject,
					devices = recordedObject.OfType<Device>().ToList()
				})
				.Where(a => a.devices.Any(dev => dev.Id == device.Id))
				.Select(a => a.recordedObject)
				.ToList();
		}

		/// <summary>
		/// Calculates the minimum CAM Track Numbers. If `camOcNumberValue` does not give an integer number, then the next higher integer number will be used.
		/// </summary>
		/// <param name="camOcNumberValue">The given camOcNumberValue.</param>
		/// <returns>The minimum CAM Track number.</returns>
		private static ValueWithUnit GetMinimumCamTackNumber(ValueWithUnit camOcNumberValue)
		{
			// Exact multiples divide evenly. For example, 64 gives 2 and 0 gives 0.
			if (camOcNumberValue % MaxCamOcNumberInCamTrack == ValueWithUnit.Create(0, Unit.Number))
			{
				return camOcNumberValue / MaxCamOcNumberInCamTrack;
			}

			// Rounds up. For example, 65 / 32 ≈ 2.03, which truncates to 2, plus 1 gives 3.
			return ValueWithUnit.Create(Math.Truncate((camOcNumberValue / MaxCamOcNumberInCamTrack).AsDouble()), Unit.Number) +
			       ValueWithUnit.Create(1, Unit.Number);
		}

		/// <summary>
		/// Registers devices that match to this rule.
		/// </summary>
		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			WhenResults.Add(new RuleConstraint
			{
				Object = deviceGraph,
				Rule = this
			});
		}

		/// <summary>
		/// IRule implementation.
		/// </summary>
		public override void Then()
		{
			base.Then();

			foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
			{
				var graph = deviceGraph as IGraph;

				if (graph == null)
				{
					continue;
				}

				var device = graph.RootNodes.FirstOrDefault() as Device;

				if (null == device)
				{
					// A queued graph whose first root node is not a Device aborts the whole Then
					// with a RuleException.
					throw new RuleException(this, "device is null");
				}

				if (!MotionCalculationHelper.IsMotionEnabled(device))
				{
					continue;
				}

				var camTrackNumbers = device.Properties.GetKeyValueAsInt32("CamTrackNumber");
				// Both properties must be readable as integers, otherwise the device is left
				// unchanged.
				if (!camTrackNumbers.HasValue)
				{
					continue;
				}

				var camOcNumbers = device.Properties.GetKeyValueAsInt32("CamOcNumber");
				if (!camOcNumbers.HasValue)
				{
					continue;
				}

				var camTrackNumbersValue = ValueWithUnit.Create(camTrackNumbers.Value, Unit.Number);
				var camOcNumbersValue = ValueWithUnit.Create(camOcNumbers.Value, Unit.Number);

				if (camTrackNumbersValue == ValueWithUnit.Create(0, Unit.Number) && camOcNumbersValue == ValueWithUnit.Create(0, Unit.Number))
				{
					continue;
				}

				// The recorded objects are read only after the both-zero case is ruled out.
				var canResetKeyValue = CanResetUserSelectedValues(GetDeviceRecordedObjects(device).ToList());
				// Example: if the user changed CamOcNumber from 5 to 0 with CamTrackNumber 1, the
				// old value 5 is positive, so both are set to 0 instead of being completed.
				if ((camTrackNumbersValue == ValueWithUnit.Create(0, Unit.Number) || camOcNumbersValue == ValueWithUnit.Create(0, Unit.Number)) && canResetKeyValue)
				{
					device.Properties.SetKeyValue("CamOcNumber", 0);
					device.Properties.SetKeyValue("CamTrackNumber", 0);
					continue;
				}

				// Each track needs at least one OC. For example, track 3 with OC 2 sets
				// CamOcNumber to 3.
				var minimumOcNumber = camTrackNumbersValue;

				if (camOcNumbersValue < minimumOcNumber)
				{
					device.Properties.SetKeyValue("CamOcNumber", minimumOcNumber.AsInt());
				}

				// This uses the CamOcNumber value read before any update above. Example: track 1
				// with OC 40 gives a minimum of 2, so CamTrackNumber becomes 2.
				var minimumCamTrackNumber = GetMinimumCamTackNumber(camOcNumbersValue);

				if (camTrackNumbersValue < minimumCamTrackNumber)
				{
					device.Properties.SetKeyValue("CamTrackNumber", minimumCamTrackNumber.AsInt());
				}
			}

			FactLocator.Insert(new RulePassedFact<AutoCompleteCamNumbersDevicePropertiesAutoRule>(), this);
		}

		/// <summary>
		/// IRule implementation.
		/// </summary>
		public override Boolean When()
		{
			if (!base.When())
			{
				return false;
			}

			return IterateDevices(D => D.DeviceTypeId == "S7_1500" || D.DeviceTypeId == "ET200_SP" || D.DeviceTypeId == "ET200_PRO");
		}
	}
}
