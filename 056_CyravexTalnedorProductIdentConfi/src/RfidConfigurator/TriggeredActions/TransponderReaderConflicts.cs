/*
 * Marks RFID component choices that no longer fit together as conflicting. Initialize first reads
 * the read distance, reader, transponder, antenna and optional antenna options, plus a value/flag
 * pair for each. The Get...Mlfb helpers then turn those into current selections, where null means
 * unconstrained. Combinations from the service are filtered by read distance and by those
 * selections. For each option, the available values outside the matching set go to
 * SetConflictingValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class TransponderReaderConflicts : CommonSystemTriggeredAction
    {
        private UserSelectionConfiguratorOptionalString _antennaMlfbOption;
        /// <summary>
        /// Each pair comes from GetOptionValueAndVisibility. The helpers below use Item1 only when
        /// Item2 is true.
        /// </summary>
        private Tuple<string, bool> _antennaMlfbVisibility;
        private UserSelectionConfiguratorOptionalString _optionalAntennaMlfbOption;
        private Tuple<string, bool> _optionalAntennaMlfbVisibility;
        private UserSelectionConfiguratorOptionalInt _readDistanceOption;
        private UserSelectionConfiguratorOptionalString _readerMlfbOption;
        private Tuple<string, bool> _readerMlfbVisibility;
        private UserSelectionConfiguratorOptionalString _transponderMlfbOption;
        private Tuple<string, bool> _transponderMlfbVisiblity;

        public TransponderReaderConflicts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReadDistance";
                yield return "TransponderMlfb";
                yield return "ReaderMlfb";
                yield return "AntennaMlfb";
                yield return "OptionalAntennaMlfb";
                yield return "IdentTransponderDevice";
            }
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            Initialize(model);
            var minDistance = _readDistanceOption.GetValueOrDefault();
            // Combinations whose maximum read distance is below the requested one are dropped.
            // With a distance of 50, a combination reaching 40 goes and one reaching 60 stays.
            var filteredTransponderReaderTuples = ServiceWrapper.GetTransponderReaderTuples().Where(t => t.MaxReadDistance >= minDistance).ToList();
            var transponderMlfb = GetTransponderMlfb(changedOptions.ToList());
            var readerMlfb = GetReaderMlfb();
            var antennaMlfb = GetAntennaMlfb();

            // A null selection acts as a wildcard. These are antenna numbers of combinations
            // matching both the chosen transponder and the chosen reader. Reader numbers below
            // depend only on the transponder, and transponder numbers only on the reader and
            // antenna.
            var allowedTransponderMlfbs = filteredTransponderReaderTuples.Where(t => transponderMlfb == null || t.TransponderMlfb == transponderMlfb).Where(t => readerMlfb == null || t.ReaderMlfb == readerMlfb).Select(t => t.AntennaMlfb).ToList();
            var allowedReaderMlfbs = filteredTransponderReaderTuples.Where(t => transponderMlfb == null || t.TransponderMlfb == transponderMlfb).Select(t => t.ReaderMlfb);
            var allowedAntennaMlfbs = filteredTransponderReaderTuples.Where(t => readerMlfb == null || t.ReaderMlfb == readerMlfb).Where(t => antennaMlfb == null || t.AntennaMlfb == antennaMlfb).Select(t => t.TransponderMlfb);

            // The antenna and optional antenna options are checked against the same allowed
            // antenna numbers.
            SetConflictingValues(_antennaMlfbOption, _antennaMlfbOption.AvailableValues.Except(allowedTransponderMlfbs));
            SetConflictingValues(_optionalAntennaMlfbOption, _optionalAntennaMlfbOption.AvailableValues.Except(allowedTransponderMlfbs));
            SetConflictingValues(_readerMlfbOption, _readerMlfbOption.AvailableValues.Except(allowedReaderMlfbs));
            SetConflictingValues(_transponderMlfbOption, _transponderMlfbOption.AvailableValues.Except(allowedAntennaMlfbs));
        }

        /// <summary>
        /// Prefers the main antenna when its flag is set and its value is non-empty, then the
        /// optional antenna under the same rule; otherwise it returns null.
        /// </summary>
        private string GetAntennaMlfb()
        {
            string antennaMlfb = null;
            if (_antennaMlfbVisibility.Item2 && !string.IsNullOrEmpty(_antennaMlfbVisibility.Item1))
            {
                antennaMlfb = _antennaMlfbVisibility.Item1;
            }
            else if (_optionalAntennaMlfbVisibility.Item2 && !string.IsNullOrEmpty(_optionalAntennaMlfbVisibility.Item1))
            {
                antennaMlfb = _optionalAntennaMlfbVisibility.Item1;
            }
            return antennaMlfb;
        }

        /// <summary>
        /// With the flag set, the paired value decides, and an empty value counts as no selection.
        /// Otherwise the option's own value is used only while the option is visible.
        /// </summary>
        private string GetReaderMlfb()
        {
            if (_readerMlfbVisibility.Item2)
            {
                return String.IsNullOrEmpty(_readerMlfbVisibility.Item1) ? null : _readerMlfbVisibility.Item1;
            }
            return _readerMlfbOption.Visible ? _readerMlfbOption.GetValueOrDefault() : null;
        }

        /// <summary>
        /// When the only changed option has a name ending in IdentTransponderDevice, a non-empty
        /// number stored on that device wins. Otherwise the flagged pair value is used, or null.
        /// </summary>
        private string GetTransponderMlfb(List<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var transponderMlfbOption = changedOptions.FirstOrDefault(item => item.Name.EndsWith("IdentTransponderDevice"));
            if (changedOptions.Count == 1 && transponderMlfbOption != null)
            {
                var transponderMlfb = GetTransponderMlfbFromChangedOption(transponderMlfbOption);
                if (!String.IsNullOrEmpty(transponderMlfb))
                {
                    return transponderMlfb;
                }
            }

            if (_transponderMlfbVisiblity.Item2)
            {
                return String.IsNullOrEmpty(_transponderMlfbVisiblity.Item1) ? null : _transponderMlfbVisiblity.Item1;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string, which the caller treats as not found, when the option is not a
        /// set optional string or names no Device in the solution graph.
        /// </summary>
        private string GetTransponderMlfbFromChangedOption(UserSelectionConfiguratorBusinessObject transponderOption)
        {
            var option = transponderOption as UserSelectionConfiguratorOptionalString;
            if (option == null || option.HasValue == false)
            {
                return String.Empty;
            }

            var transponderDevice = SolutionGraph.GetIdentifiable<Device>(option.Value);
            if (transponderDevice == null)
            {
                return String.Empty;
            }
            // When no persisted key ends with TransponderMlfb, FirstOrDefault yields a default
            // pair whose null Value becomes an empty string.
            return UserSelectionPersistenceHelper.GetUserSelections(transponderDevice, (Device d) => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections")
                .ToList().FirstOrDefault(item => item.Key.EndsWith("TransponderMlfb")).Value ?? string.Empty;
        }

        /// <summary>
        /// Must run before the helpers in Execute, because they read only these fields.
        /// </summary>
        private void Initialize(Graph.IGraph model)
        {
            _readDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);

            _readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            _readerMlfbVisibility = GetOptionValueAndVisibility(_readerMlfbOption, GetReaderOptionFromConnection);

            _transponderMlfbOption = RfidStructureHelper.GetTransponderMlfbOption(model);
            _transponderMlfbVisiblity = GetOptionValueAndVisibility(_transponderMlfbOption, GetTransponderOptionFromConnection);

            _antennaMlfbOption = RfidStructureHelper.GetAntennaMlfbOption(model);
            _antennaMlfbVisibility = GetOptionValueAndVisibility(_antennaMlfbOption, GetAntennaOptionFromConnection);

            _optionalAntennaMlfbOption = RfidStructureHelper.GetOptionalAntennaMlfbOption(model);
            _optionalAntennaMlfbVisibility = GetOptionValueAndVisibility(_optionalAntennaMlfbOption, GetAntennaOptionFromConnection);
        }
    }
}
