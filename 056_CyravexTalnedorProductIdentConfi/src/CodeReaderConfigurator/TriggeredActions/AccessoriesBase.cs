/*
 * Serves as the shared base for code reader accessory actions. It collects accessory article
 * numbers for a selected reader from three sources: the reader itself, its communication module
 * and its non-module connection. It reruns when the communication page, the non-module connection
 * or the communication module number changes. Stationary systems read these choices directly from
 * options in the model. Every other system type reads them from the linked IdentCommunication
 * device through the solution graph. All collectors are lazy iterators, so nothing is looked up
 * until a caller enumerates the result.
 */
using System;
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

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
  internal abstract class AccessoriesBase : CommonSystemTriggeredAction
  {
    protected AccessoriesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "CommunicationPage";
        yield return "NonModuleConnection";
        yield return "CommunicationModuleMlfb";
      }
    }

    /// <summary>
    /// Concatenates the three sources in this order without removing duplicates, and a null reader
    /// yields nothing. A yield break inside one helper ends only that helper's part of the result.
    /// </summary>
    protected IEnumerable<string> GetAllAccessories(IGraph model, string readerMlfb)
    {
      if (readerMlfb == null)
        yield break;

      foreach (var accessoriesMlfb in ServiceWrapper.GetArticlesForSingleArticle(readerMlfb))
        yield return accessoriesMlfb;
      foreach (var accessoriesMlfb in GetCommunicationModuleAccessories(model, readerMlfb))
        yield return accessoriesMlfb;
      foreach (var accessoriesMlfb in GetNonModuleConnectionAccessories(model, readerMlfb))
        yield return accessoriesMlfb;
    }

    private IEnumerable<string> GetCommunicationModuleAccessories(IGraph model, string readerMlfb)
    {
      // A hidden stationary module option contributes nothing, and so does a visible option with
      // no value. Only a visible option that has a value leads to a service lookup.
      if (IdentSystemType == IdentSystemType.Stationary)
      {
        var communication = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
        if (communication.Visible)
        {
          if (!communication.HasValue)
            yield break;

          foreach (var accessoriesMlfb in ServiceWrapper.GetReaderAccessoriesForCommunicationModule(readerMlfb, communication.Value))
            yield return accessoriesMlfb;
        }
      }
      else
      {
        // Every non-stationary system type takes this branch. Item1 is the module number and Item2
        // a flag; a non-empty number with a false flag yields nothing.
        var communiction = GetCommunicationModuleAndVisiblity(model);
        if (!String.IsNullOrEmpty(communiction.Item1))
        {
          if (!communiction.Item2)
            yield break;

          foreach (var accessoriesMlfb in ServiceWrapper.GetReaderAccessoriesForCommunicationModule(readerMlfb, communiction.Item1))
            yield return accessoriesMlfb;
        }
      }
    }

    /// <summary>
    /// Resolves the communication module as a (number, found) pair. With no value, it falls back to
    /// the connection-based lookup. If the article's parent is an IdentCommunication device, it
    /// reads that device's persisted selections, defaulting to none. Otherwise it follows the
    /// IdentCommunication connection: no connection or no article at its target gives (empty,
    /// false); otherwise it gives (article number, true).
    /// </summary>
    protected Tuple<string, bool> TryGetCommunicationOption(UserSelectionConfiguratorOptionalString communication)
    {
      if (!communication.HasValue)
        return GetCommunicationOptionFromConnection();

      var article = SolutionGraph.GetIdentifiable<Article>(communication.Value);
      var device = SolutionGraph.GetParent<Device>(article);

      if (device != null && device.DeviceTypeId == "IdentCommunication")
        return GetCommunicationOptionFromUserSelections(UserSelectionPersistenceHelper.GetUserSelections(device, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList());

      var connection = TryGetConnection("IdentCommunication");
      if (connection == null)
        return Tuple.Create(string.Empty, false);

      var communicationArticle = SolutionGraph.GetIdentifiable<Article>(connection.Target.Id);
      return null == communicationArticle ? Tuple.Create(string.Empty, false) : Tuple.Create(communicationArticle.Mlfb, true);
    }

    private IEnumerable<string> GetNonModuleConnectionAccessories(IGraph model, string readerMlfb)
    {
      if (IdentSystemType == IdentSystemType.Stationary)
      {
        var nonModuleConnection = CommonStructureHelper.GetNonModuleConnectionOption(model);
        if (nonModuleConnection.Visible)
        {
          if (!nonModuleConnection.HasValue)
            yield break;

          foreach (var accessoriesMlfb in ServiceWrapper.GetReaderAccessoriesForNonModuleConnection(readerMlfb, nonModuleConnection.Value))
            yield return accessoriesMlfb;
        }
      }
      else
      {
        var userSelections = GetUserSelectionFromTarget("IdentCommunication");
        if (!userSelections.Any())
          yield break;

        // First throws InvalidOperationException when no key ends with "ConnectionType", so
        // non-empty selections must contain such a key. Any and both First calls each enumerate
        // userSelections separately.
        var connection = userSelections.First(item => item.Key.EndsWith("ConnectionType"));
        if (null == connection.Value)
          yield break;

        // Only these two connection values lead to non-module accessories, and any other value
        // yields nothing from this branch.
        if (connection.Value == "RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster" ||
            connection.Value == "RfidConfigurator.CommunicationPage.ConnectionType.Other")
        {
          // As above, First throws if no key ends with "NonModuleConnection".
          var nonModuleConnection = userSelections.First(item => item.Key.EndsWith("NonModuleConnection"));
          if (null == nonModuleConnection.Value)
            yield break;

          foreach (var accessoriesMlfb in ServiceWrapper.GetReaderAccessoriesForNonModuleConnection(readerMlfb, nonModuleConnection.Value))
            yield return accessoriesMlfb;
        }
      }
    }
  }
}
