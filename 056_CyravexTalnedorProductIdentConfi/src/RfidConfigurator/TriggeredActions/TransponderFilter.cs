/*
 * Narrows the transponder device choice of an RFID system to devices whose transponder MLFB fits
 * the current read distance, reader and antenna. It reruns when any of those options or the
 * transponder device itself changes. Execute builds the set of allowed transponder MLFBs from the
 * service's transponder, reader and antenna tuples. GetTransponderMlfbs maps the option's current
 * available device identifiers to their stored transponder MLFBs and keeps only matching devices.
 * The result is pushed back into the option without dropping the existing selection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class TransponderFilter : CommonSystemTriggeredAction
    {
        public TransponderFilter(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(
            serviceWrapper, modelInitializer, solutionGraph, currentDevice) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return nameof(RfidStructure.IdentSystemStructure.ReadDistance);
                yield return nameof(RfidStructure.IdentDeviceStructure.ReaderModuleStructure.ReaderMlfb);
                yield return nameof(RfidStructure.IdentDeviceStructure.AntennaModuleStructure.AntennaMlfb);
                yield return nameof(RfidStructure.IdentDeviceStructure.OptionalAntennaModuleStructure.OptionalAntennaMlfb);
                yield return nameof(RfidStructure.IdentSystemStructure.IdentTransponderDevice);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The action does nothing for any other device type.
            if (CurrentDevice.DeviceTypeId != "RfidSystems") return;

			var readDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);
            // Unlike the antenna, the reader's visibility is not checked; only its value counts.
            var readerMlfb = RfidStructureHelper.GetReaderMlfbOption(model).GetValueOrDefault(null);

            var antennaMlfb = RfidStructureHelper.GetAntennaMlfbOption(model);
            // A hidden antenna is treated as unselected, so it does not restrict the tuples.
            var antennaMlfbValue = antennaMlfb.HasValue && antennaMlfb.Visible
                    ? antennaMlfb.GetValueOrDefault(null)
                    : null;

            // With neither a reader nor an antenna selected, the option is left untouched, even if
            // a read distance is set.
            if (readerMlfb == null && antennaMlfbValue == null) return;

            var minDistance = readDistanceOption.GetValueOrDefault(0);
			// The service call, the distance filter and ToList run immediately. The later filters
			// stay deferred over that list, so each Contains in GetTransponderMlfbs refilters it
			// without calling the service again. A null reader or antenna acts as a wildcard. For
			// example, a minimum distance of 50 keeps a tuple with MaxReadDistance 60 and drops
			// one with 40.
			var allowedTransponders = ServiceWrapper.GetTransponderReaderTuples()
				.Where(t => t.MaxReadDistance >= minDistance)
				.ToList()
				.Where(t => readerMlfb == null || t.ReaderMlfb == readerMlfb)
				.Where(t => antennaMlfbValue == null || t.AntennaMlfb == antennaMlfbValue)
				.Select(t => t.TransponderMlfb);

			var transponderDevicesOption = RfidStructureHelper.GetIdentTransponderDeviceOption(model);
            var allowedTransponderMlfbs = GetTransponderMlfbs(transponderDevicesOption, allowedTransponders).ToList();

            // If the current selection is not allowed, it is still added to the offered values,
            // and Union removes the duplicate this would otherwise create. This keeps the selected
            // device among the available values.
            if (transponderDevicesOption.HasValue && !allowedTransponderMlfbs.Contains(transponderDevicesOption.Value))
            {
                SetAvailableValuesAndTrySelectValue(transponderDevicesOption, allowedTransponderMlfbs.Union(new[] { transponderDevicesOption.Value}));
            }
            else
            {
                SetAvailableValuesAndTrySelectValue(transponderDevicesOption, allowedTransponderMlfbs);
            }
        }

        /// <summary>
        /// Works only from the option's current AvailableValues, so the result is always a subset
        /// of them, in their order.
        /// </summary>
        private IEnumerable<string> GetTransponderMlfbs(UserSelectionConfiguratorOptionalString transponderDevices, IEnumerable<string> allowedTransponders)
        {
            if (!transponderDevices.AvailableValues.Any()) return Enumerable.Empty<string>();

            var allowedTransponderDevices = new List<string>();
            foreach (var transponderDeviceIdentifier in transponderDevices.AvailableValues)
            {
                var transponderDevice = SolutionGraph.GetIdentifiable<Device>(transponderDeviceIdentifier);
                if (transponderDevice == null) continue;
                // The fallback lambda yields no pairs. When no key ends with TransponderMlfb,
                // FirstOrDefault returns the default pair, whose Value is null.
                var transponderMlfbUserSelection = UserSelectionPersistenceHelper.GetUserSelections(transponderDevice, (Device d) => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections")
                    .ToList()
                    .FirstOrDefault(item => item.Key.EndsWith(nameof(RfidStructure.IdentDeviceStructure.TransponderMlfb)));
                // This skips devices that have no stored transponder MLFB or whose stored MLFB is
                // empty.
                if (string.IsNullOrEmpty(transponderMlfbUserSelection.Value)) continue;

                if (allowedTransponders.Contains(transponderMlfbUserSelection.Value))
                {
                    allowedTransponderDevices.Add(transponderDeviceIdentifier);
                }
            }
            return allowedTransponderDevices;
        }
    }
}
