/*
 * Offers antenna choices for the selected handheld reader. GetAntennas takes the articles linked
 * to the reader, keeps those in the "Antenna" group, and orders them by the "RfidSystems" catalog.
 * Execute shows the antenna option only when that list is non-empty and then fills it. With no
 * reader value the list is empty, so the option is hidden.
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
    internal class HandheldAntennaMlfbs : IdentTriggeredActionBase
    {
        public HandheldAntennaMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        { }

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get { yield return "HandheldReaderMlfb"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaMlfbOption = RfidStructureHelper.GetHandheldAntennaMlfbOption(model);
            // ToList runs the query once, so the emptiness check that sets visibility and the
            // later value assignment both see the same items.
            var antennaMlfbs = GetAntennas(model).ToList();
            antennaMlfbOption.Visible = antennaMlfbs.Any();

            // When the list is empty the option is only hidden; its available values are not
            // touched.
            if (antennaMlfbOption.Visible)
            {
                SetAvailableValuesAndSelectValue(antennaMlfbOption, antennaMlfbs);
            }
        }

        private IEnumerable<string> GetAntennas(IGraph model)
        {
            var readerMlfb = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
            // Only HasValue is checked here, not Visible, so a handheld reader value on a hidden
            // option still produces antennas.
            if (!readerMlfb.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            var antennas = ServiceWrapper.GetArticlesForSingleArticle(readerMlfb.Value)
                .Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Antenna"));
            return ServiceWrapper.OrderByCatalog(antennas, "RfidSystems");
        }

        #endregion Methods
    }
}
