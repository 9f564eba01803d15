/*
 * Turns the answers on the first page of the selector graph into (article id, quantity) pairs. The
 * base unit is yielded with quantity 1 when it has a value. The selected transformer is added only
 * when the enable option is Yes and an article is chosen. Its quantity depends on how the user's
 * connection type compares with the article's own connection type property. Because the method
 * uses yield, the graph reads and the product service lookup run only when the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core.ArticleActions
{
    internal class EnergyTransformerArticleAction : IArticleAction
    {
        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            UserSelectionConfiguratorOptionalString baseUnitOption = model.GetStringOnPage("FirstPage", "BaseUnit");
            UserSelectionConfiguratorOptionalString energyTransformerEnableOption = model.GetStringOnPage("FirstPage", "EnergyTransformerEnable");
            UserSelectionConfiguratorOptionalString energyTransformerMlfbOption = model.GetStringOnPage("FirstPage", "EnergyTransformerMlfb");
            if (baseUnitOption.HasValue)
                yield return new Tuple<string, int>(baseUnitOption.Value, 1);
            // Both conditions are needed: the enable answer must be Yes and the result option must
            // hold an article, otherwise no transformer line is produced.
            if (energyTransformerEnableOption.HasValue && energyTransformerEnableOption.Value == "EnergyTransformerSelector.EnergyTransformerEnable.Yes"
                && energyTransformerMlfbOption.HasValue)
            {
                string mlfb = energyTransformerMlfbOption.Value;
                var quantity = 1;
                UserSelectionConfiguratorOptionalString connectionTypeOption = model.GetStringOnPage("FirstPage", "ConnectionType");
                string etmConnectionType = MapConnectionType(ServiceLocator.Current.GetInstance<IProductService>(), mlfb);
                // Quantity 3 is chosen only when ThreePhase is selected and the article reports
                // OnePhase. Every other combination keeps quantity 1, including an article with no
                // connection type property, which maps to null.
                if (connectionTypeOption.Value == "EnergyTransformerSelector.ConnectionType.ThreePhase" && etmConnectionType == "EnergyTransformerSelector.ConnectionType.OnePhase")
                    quantity = 3;
                yield return new Tuple<string, int>(mlfb, quantity);
            }
        }


        /// <summary>
        /// Translates the product's raw "OnePhase"/"ThreePhase" property into the selector's option
        /// ids so it can be compared with the user's ConnectionType value. A missing property
        /// returns null; any other value throws UserSelectorAccessoryChooserException.
        /// </summary>
        private static string MapConnectionType(IProductService productService, string mlfb)
        {
            var productPropertyValue = productService.GetPropertyValueById(mlfb, "EnergyTransformerConnectionType", false);
            if (productPropertyValue.IsNull)
                return null;

            switch (productPropertyValue.AsString(null, false))
            {
                case "OnePhase":
                    return "EnergyTransformerSelector.ConnectionType.OnePhase";

                case "ThreePhase":
                    return "EnergyTransformerSelector.ConnectionType.ThreePhase";

                default:
                    throw new UserSelectorAccessoryChooserException("unknown connectionType");
            }
        }
    }
}
