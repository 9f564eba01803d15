/*
 * Fills the antenna choices each time the reader selection changes. Both antenna options are
 * hidden first, so every early return leaves them hidden. The method stops if the reader option is
 * hidden or empty, or if the service finds no antennas for that reader. Otherwise the
 * catalog-ordered antenna list goes to exactly one of the two options, chosen by the reader's
 * "InternalAntenna" property.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class AntennaMlfbs : IdentTriggeredActionBase
    {
        public AntennaMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        { }

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get 
            { 
                yield return "ReaderMlfb"; 
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            var antennaMlfbOption = RfidStructureHelper.GetAntennaMlfbOption(model);
            var optionalAntennaMlfbOption = RfidStructureHelper.GetOptionalAntennaMlfbOption(model);

            // Hiding both options before any check means that a reader change which clears the
            // value or finds no antennas also takes the earlier antenna options out of view.
            antennaMlfbOption.Visible = false;
            optionalAntennaMlfbOption.Visible = false;

            if (!readerMlfbOption.Visible || !readerMlfbOption.HasValue)
            {
                return;
            }

            var antennaMlfbs = ServiceWrapper.GetAntennasForReader(readerMlfbOption.Value);
            // ToList builds the ordered list once, so the emptiness check and the later value
            // assignment both work on the same items.
            var sortedAntennaMlfbs = ServiceWrapper.OrderByCatalog(antennaMlfbs, "RfidSystems").ToList();
            if (!sortedAntennaMlfbs.Any())
            {
                return;
            }

            // When the reader's InternalAntenna property is true, only the optional antenna option
            // is shown and filled, through SetAvailableValuesAndTrySelectValue. Otherwise only the
            // regular antenna option is shown, through SetAvailableValuesAndSelectValue.
            if (ServiceWrapper.GetBoolPropertyValue(readerMlfbOption.Value, "InternalAntenna"))
            {
                optionalAntennaMlfbOption.Visible = true;
                SetAvailableValuesAndTrySelectValue(optionalAntennaMlfbOption, sortedAntennaMlfbs);
            }
            else
            {
                antennaMlfbOption.Visible = true;
                SetAvailableValuesAndSelectValue(antennaMlfbOption, sortedAntennaMlfbs);
            }
        }

        #endregion Methods
    }
}
