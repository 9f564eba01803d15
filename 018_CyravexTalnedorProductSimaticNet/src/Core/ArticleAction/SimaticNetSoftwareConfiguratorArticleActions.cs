/*
 * Produces the order's article list: one Mlfb with quantity 1 for each software row the user
 * marked as chosen. The connection option decides which list is read: with a device it reads the
 * Software list, otherwise the AllSoftware list. Rows are paired as (Mlfb option, chosen option)
 * in the list's ordered-children order. Nothing is read from the graph until the result of
 * GetArticles is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.ArticleAction
{
  /// <summary>
  /// Base for the configurator's article actions; subclasses return (Mlfb, quantity) pairs taken
  /// from the current model.
  /// </summary>
  abstract internal class SimaticNetSoftwareConfiguratorArticleActions : IArticleAction
  {
    protected SimaticNetSoftwareConfiguratorArticleActions()
    {
    }

    public abstract IEnumerable<Tuple<string, int>> GetArticles(IGraph model);
  }

  internal class SimaticNetSoftwareArticles : SimaticNetSoftwareConfiguratorArticleActions
  {
    /// <summary>
    /// Pairs each row's Mlfb option with its chosen flag. The Select is deferred, so the options
    /// are looked up only when the caller enumerates.
    /// </summary>
    private static IEnumerable<Tuple<UserSelectionConfiguratorOptionalString, UserSelectionConfiguratorOptionalBool>> CreateSoftwareChosenAndMlfbOptions(IGraph model, IEnumerable<UserSelectionConfiguratorListElement> articleRows)
    {
      return articleRows.Select((UserSelectionConfiguratorListElement listElement) =>
        new Tuple<UserSelectionConfiguratorOptionalString, UserSelectionConfiguratorOptionalBool>(
          SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareMlfbOption(model, listElement),
          SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareChosenOption(model, listElement)));
    }

    public override IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
    {
      // ToList runs the deferred lookups once, and rows whose chosen flag is not true are dropped.
      var chosenMlfbOptions = GetSoftwareChosenAndMlfbOptions(model).Where(chosenMlfbOption => chosenMlfbOption.Item2.ValueIsEqualTo(true)).ToList();

      if (!chosenMlfbOptions.Any())
      {
        yield break;
      }
      else
      {
        foreach (var option in chosenMlfbOptions)
        {
          // The quantity is 1 for each chosen row, so two chosen rows with the same Mlfb give two
          // separate tuples, not one tuple with quantity 2.
          yield return new Tuple<string, int>(option.Item1.Value, 1);
        }
      }
    }

    private static IEnumerable<Tuple<UserSelectionConfiguratorOptionalString, UserSelectionConfiguratorOptionalBool>> GetSoftwareChosenAndMlfbOptions(IGraph model)
    {
      if (SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model).ValueIsEqualTo(Constants.ConnectionWithDevice))
      {
        var softwareListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareListOption(model);
        var articleRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, softwareListOption).ToList();

        return CreateSoftwareChosenAndMlfbOptions(model, articleRows);
      }
      else
      {
        var softwareListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetAllSoftwareListOption(model);
        var articleRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, softwareListOption).ToList();

        return CreateSoftwareChosenAndMlfbOptions(model, articleRows);
      }
    }
  }
}
