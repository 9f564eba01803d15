/*
 * Keeps the antenna accessory list and the antenna cable choice in step with the selected reader
 * and antenna MLFBs. Execute runs whenever one of the three trigger options changes. It first
 * updates the accessory list and then the cable option. Both lookups share the same guard: a
 * visible reader with a value and an antenna MLFB from GetAntennaMlfb. If that guard fails, they
 * yield nothing, so the list is emptied and the cable option is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Units;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class AntennaAccessories : IdentTriggeredActionBase
    {
        public AntennaAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return nameof(RfidStructure.IdentDeviceStructure.ReaderModuleStructure.ReaderMlfb);
                yield return nameof(RfidStructure.IdentDeviceStructure.AntennaModuleStructure.AntennaMlfb);
                yield return nameof(RfidStructure.IdentDeviceStructure.OptionalAntennaModuleStructure.OptionalAntennaMlfb);
            }
        }

        /// <summary>
        /// Accessories are the antenna's own accessories followed by those defined for the reader
        /// and antenna pair in group "IdentAccessory". Nothing here removes duplicates between the
        /// two sources.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UpdateOrderedArticleList(model, RfidStructureHelper.GetAntennaAccessoryList(model), GetAccessoryMlfbs(model));

            UpdateAntennaCableOption(model);
        }

        private void UpdateAntennaCableOption(IGraph model)
        {
            var antennaCableOption = RfidStructureHelper.GetAntennaCableOption(model);
            var cableMlfbs = GetCableMlfbs(model);
            // Materialised once, so the Any check and SetAvailableValuesAndTrySelectValue see the
            // same values. Without it the service calls would run twice.
            var cableMlfbList = new List<string>(cableMlfbs);

            // Hidden when no cable applies, which covers a missing reader or antenna selection.
            antennaCableOption.Visible = cableMlfbList.Any();

            SetAvailableValuesAndTrySelectValue(antennaCableOption, cableMlfbList);
        }

        /// <summary>
        /// The yield break guards run lazily, when UpdateOrderedArticleList enumerates the result,
        /// not when this method is called.
        /// </summary>
        private IEnumerable<string> GetAccessoryMlfbs(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            if (!readerMlfbOption.Visible) yield break;
            if (!readerMlfbOption.HasValue) yield break;

            var antennaMlfb = GetAntennaMlfb(model);
            if (antennaMlfb == null) yield break;

            foreach (var mlfb in ServiceWrapper.GetAccessories(antennaMlfb))
                yield return mlfb;

            foreach (var mlfb in ServiceWrapper.GetTwoArticleAccessoriesOfArticleGroup(readerMlfbOption.Value, antennaMlfb, "IdentAccessory"))
                yield return mlfb;
        }

        /// <summary>
        /// The main antenna wins when it is visible and has a value. For example, if the main
        /// antenna is hidden and the optional antenna is visible with a value, the optional
        /// antenna's MLFB is returned. Null means neither is usable.
        /// </summary>
        private static string GetAntennaMlfb(IGraph model)
        {
            var antennaMlfbOption = RfidStructureHelper.GetAntennaMlfbOption(model);
            var optionalAntennaMlfbOption = RfidStructureHelper.GetOptionalAntennaMlfbOption(model);
            if (antennaMlfbOption.Visible && antennaMlfbOption.HasValue)
            {
                return antennaMlfbOption.Value;
            }
            if (optionalAntennaMlfbOption.Visible && optionalAntennaMlfbOption.HasValue)
            {
                return optionalAntennaMlfbOption.Value;
            }
            return null;
        }

        private IEnumerable<string> GetCableMlfbs(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            if (!readerMlfbOption.Visible) yield break;
            if (!readerMlfbOption.HasValue) yield break;

            var antennaMlfb = GetAntennaMlfb(model);
            if (antennaMlfb == null) yield break;

            // Cables come from two sources: those in group "Cable" for the antenna alone, then
            // those for the reader and antenna combination.
            foreach (var mlfb in ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(antennaMlfb, "Cable"))
                yield return mlfb;

            foreach (var mlfb in ServiceWrapper.GetTwoArticleAccessoriesOfArticleGroup(readerMlfbOption.Value, antennaMlfb, "Cable"))
                yield return mlfb;
        }
    }
}
