/*
 * Builds the list of articles to order from the configuration graph, each with quantity 1. It
 * yields the main module MLFB first, then the MLFB of each visible accessory slot, then the loose
 * accessories in their list order. The enumeration is lazy, so the graph is read while the caller
 * iterates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.ArticleActions
{
    class CreateArticles : IArticleAction
    {
        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            UserSelectionConfiguratorOptionalString mainModuleMlfbOption = StructureHelper.GetMainModuleMlfbOption(model);
            // Without a chosen main module, nothing is yielded for it, but slots and loose
            // accessories are still listed.
            if (mainModuleMlfbOption.HasValue)
            {
                yield return Tuple.Create(mainModuleMlfbOption.Value, 1);
            }
            IEnumerable<UserSelectionConfiguratorComposition> accessorySlots =
                StructureHelper.GetAccessorySlots(model).Where(s => s.Visible);
            foreach (UserSelectionConfiguratorComposition accessorySlot in accessorySlots)
            {
                UserSelectionConfiguratorOptionalString mlfbOption = StructureHelper.GetMlfbOption(model, accessorySlot);
                if (mlfbOption.HasValue)
                {
                    yield return Tuple.Create(mlfbOption.Value, 1);
                }
            }
            // Loose accessories follow the list's own child order, so the output order matches
            // what the list shows.
            UserSelectionConfiguratorList looseAccessories = StructureHelper.GetLooseAccessoriesList(model);
            IEnumerable<UserSelectionConfiguratorOptionalString> looseAccessoryMlfbOptions =
                UserSelectionConfiguratorListHelper.GetOrderedChildren(model, looseAccessories)
                    .Select(a => StructureHelper.GetLooseAccessoryMlfbOption(model, a));
            foreach (UserSelectionConfiguratorOptionalString looseAccessoryMlfbOption in looseAccessoryMlfbOptions)
            {
                yield return Tuple.Create(looseAccessoryMlfbOption.Value, 1);
            }
        }
    }
}
