/*
 * Shows the minimum and maximum read distance of the chosen transponder, reader and antenna
 * combination, and flags a requested read distance below that minimum. Execute hides all four
 * fields and takes the first matching transponder–reader tuple from GetFilteredTuples. Only if a
 * reader is chosen and a tuple exists does it show fields: the metre field alone for readers in
 * the ReaderRf600 group, otherwise the millimetre min and max fields. GetTransponderMlfb falls
 * back to the transponder found on a connection when the option itself is empty.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.TriggeredActions;
    using Helper;
    using Business.SelectionTool.Model;
    using Core;
    using Graph;
    using ValueObjects;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Triggered action to set the values and the visibility
    /// of the min/max read distance fields and the min read distance conflict
    /// </summary>
    internal class MinMaxReadDistance : CommonSystemTriggeredAction
    {
        public MinMaxReadDistance(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers =>
            new[]
                {
                    AccessoryInitialization.ReadDistanceIdentifier,
                    AccessoryInitialization.TransponderMlfbIdentifier,
                    AccessoryInitialization.ReaderMlfbIdentifier,
                    AccessoryInitialization.AntennaMlfbIdentifier,
                    AccessoryInitialization.IdentTransponderDeviceIdentifier,
                    AccessoryInitialization.OptionalAntennaMlfbIdentifier
                };

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var minReadDistanceOption = RfidStructureHelper.GetMinReadDistanceMillimeterOption(model);
            var maxReadDistanceOption = RfidStructureHelper.GetMaxReadDistanceMillimeterOption(model);
            var maxReadDistanceMetersOption = RfidStructureHelper.GetMaxReadDistanceMeterOption(model);
            var minReadDistanceConflictOption = RfidStructureHelper.GetMinReadDistanceConflictOption(model);

            // Hiding first means that every early return leaves the fields hidden instead of
            // showing values from an earlier selection.
            minReadDistanceOption.Visible = false;
            maxReadDistanceOption.Visible = false;
            maxReadDistanceMetersOption.Visible = false;
            minReadDistanceConflictOption.Visible = false;

            // If several tuples match, only the first in the service's order is used.
            TransponderReaderTuple tuple = GetFilteredTuples(model).FirstOrDefault();
            var readerMlfb = RfidStructureHelper.GetReaderMlfbOption(model).GetValueOrDefault();
            if (string.IsNullOrEmpty(readerMlfb) || tuple == null)
            {
                return;
            }

            int minReadDistance = tuple.MinReadDistance;
            int maxReadDistance = tuple.MaxReadDistance;

            // ReaderRf600 readers show only the maximum, in the metre field; the tuple value is
            // assigned as is.
            if (ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, "ReaderRf600"))
            {
                maxReadDistanceMetersOption.Visible = true;
                maxReadDistanceMetersOption.Value = maxReadDistance;
            }
            else
            {
                minReadDistanceOption.Visible = true;
                minReadDistanceOption.Value = minReadDistance;
                maxReadDistanceOption.Visible = true;
                maxReadDistanceOption.Value = maxReadDistance;
            }

            var readDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);
            // The conflict appears only when a read distance is entered and lies below the
            // minimum. For example, a minimum of 20 with a read distance of 15 shows it, while 20
            // or an empty field does not.
            minReadDistanceConflictOption.Visible =  readDistanceOption.HasValue && minReadDistance > readDistanceOption.Value;

        }

        private IEnumerable<TransponderReaderTuple> GetFilteredTuples(IGraph model)
        {
            var transponderMlfbOption = RfidStructureHelper.GetTransponderMlfbOption(model);
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            var antennaMlfbOption = RfidStructureHelper.GetAntennaMlfbOption(model);
            var optionalAntennaMlfbOption = RfidStructureHelper.GetOptionalAntennaMlfbOption(model);

            var transponderMlfb = GetTransponderMlfb(transponderMlfbOption);
            var readerMlfb = readerMlfbOption.GetValueOrDefault();
            string antennaMlfb = null;

            // The main antenna is used when it is visible. The optional antenna is used only when
            // the main one is hidden, and with neither visible the antenna stays null.
            if (antennaMlfbOption.Visible)
            {
                antennaMlfb = antennaMlfbOption.GetValueOrDefault();
            }
            else if (optionalAntennaMlfbOption.Visible)
            {
                antennaMlfb = optionalAntennaMlfbOption.GetValueOrDefault();
            }

            // This is plain string equality, so a null antenna matches only tuples whose
            // AntennaMlfb is null.
            return ServiceWrapper.GetTransponderReaderTuples()
                                 .Where(t => t.TransponderMlfb == transponderMlfb && t.ReaderMlfb == readerMlfb && t.AntennaMlfb == antennaMlfb);
            
        }

        private string GetTransponderMlfb(UserSelectionConfiguratorOptionalString transponderMlfbOption)
        {
            // An explicit selection takes precedence over the transponder found on a connection.
            if (transponderMlfbOption.HasValue)
            {
                return transponderMlfbOption.GetValueOrDefault();
            }

            var transponderFromConnection = GetTransponderOptionFromConnection();
            if (!string.IsNullOrEmpty(transponderFromConnection.Item1))
            {
                return transponderFromConnection.Item1;
            }

            // Neither source gives a transponder, so the option's default is passed on to the
            // tuple filter.
            return transponderMlfbOption.GetValueOrDefault();
        }
    }
}
