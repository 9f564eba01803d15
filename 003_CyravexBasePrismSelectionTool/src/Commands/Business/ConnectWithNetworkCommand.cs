/*
 * Connects logical connections to a network and hands the graph change to
 * ConnectWithNetworkCommandHelper.Connect. LeftConnection is always present, while Network and
 * RightConnection are optional and decide which rules CheckExecuteParameter applies.
 * ExecuteInternal turns the helper's tuple into a transaction context. That tuple holds a change
 * flag, a network to plug, a network to remove and an optional hub, and the context pairs a
 * connected message with a disconnected message. A usage statistic is recorded even if building
 * that result fails.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
  #region Using

  using System;
  using System.Collections.Generic;
  using Base.Prism.SelectionTool.Commands.Exceptions;
  using Base.SelectionTool.Helper;
  using static Cyravex.Business.GlobalConstants;
  using Cyravex.Business.SelectionTool.Messages;
  using Cyravex.Business.SelectionTool.Model.Network;
  using Transaction;

  #endregion
  
  public class ConnectWithNetworkCommand : BusinessCommand
  {
    /// <summary>
    /// Serves both as the command action context and as the transaction context name.
    /// </summary>
    public const string ConnectWithNetwork = "SGA.Networking.ConnectWithNetwork";

    protected override string CommandActionContext
    {
      get
      {
        return ConnectWithNetwork;
      }
    }
    #region Properties

    public LogicalConnectionMetaInfo LeftConnection { get; set; }

    /// <summary>
    /// A value whose Network is null counts the same as no value in CheckExecuteParameter.
    /// </summary>
    public LogicalConnectionMetaInfo? Network { get; set; }

    public LogicalConnectionMetaInfo? RightConnection { get; set; }

    #endregion

    #region Methods

    protected override void ActionAfterTransactionContextAction()
    {
      // Apparently not needed until now.
    }

    protected override bool CanExecuteInternal(object parameter)
    {
      return true;
    }

    protected override bool CheckExecuteParameter()
    {
      // With no right side and no target network there is nothing to validate.
      if ((null == RightConnection) && ((null == Network) || (null == Network.Value.Network)))
      {
        return true;
      }

      var leftNetwork = SolutionGraph.GetNetwork(LeftConnection.NetworkInterface);
      if (null == RightConnection)
      {
        if (((null == Network) || (null == Network.Value.Network)) && (null == LeftConnection.NetworkInterface))
        {
          throw new CommandException("Network and LeftConnection not exists");
        }

        // Network holds a network at this point, so the result is false only when the left
        // interface already belongs to it.
        return (null == Network) || (leftNetwork != Network.Value.Network);
      }

      var rightNetwork = SolutionGraph.GetNetwork(RightConnection.Value.NetworkInterface);
      // Accepted when exactly one side already has a network.
      if (((null != leftNetwork) && (null == rightNetwork)) || ((null == leftNetwork) && (null != rightNetwork)))
      {
        return true;
      }

      // Accepted when both sides already have networks.
      if (null != leftNetwork)
      {
        return true;
      }

      // From here neither side has a network: the left interface must exist, while a missing right
      // interface is accepted.
      if (null == LeftConnection.NetworkInterface)
      {
        throw new CommandException("NetworkInterface in LeftConnection not exists");
      }

      if (null == RightConnection.Value.NetworkInterface)
      {
        return true;
      }

      // Two interfaces without a network are accepted when their NetworkType matches or the helper
      // reports them as mixed with Ethernet; any other pair throws.
      if (LeftConnection.NetworkInterface.NetworkType == RightConnection.Value.NetworkInterface.NetworkType)
      {
        return true;
      }

      if (ConnectWithNetworkCommandHelper.AreNetworksMixedWithEthernet(LeftConnection.NetworkInterface, RightConnection.Value.NetworkInterface))
      { return true; }

      throw new CommandException("NetworkInterface not set");
    }

    protected override CommandResult ExecuteInternal(object parameter)
    {
      var results = ConnectWithNetworkCommandHelper.Connect(SolutionGraph, ProductService, LocaleAppComponent, LeftConnection, Network, RightConnection);
      var hasChanges = results.Item1;
      var networkToPlug = results.Item2;
      var networkToRemove = results.Item3;
      var hub = results.Item4;

      TransactionContext transactionContext;
      CommandResult commandResult;
      try
      {
        if (hasChanges)
        {
          // The hub is added to the facts only when the helper returned one.
          var facts = new List<IIdentifiable<string>> { networkToRemove, networkToPlug };
          if (null != hub)
          {
            facts.Add(hub);
          }
          transactionContext = new TransactionContext(ConnectWithNetwork, new ArticlesConnectedWithNetworkMessage(this, facts), new ArticlesDisconnectedFromNetworkMessage(this, facts));
          commandResult = new CommandResult { TransactionContext = transactionContext, Facts = facts };
        }
        else
        {
          // Without changes both messages still name the two networks, but the facts leave out any
          // hub.
          var message = new ArticlesConnectedWithNetworkMessage(this, new IIdentifiable<string>[] { networkToRemove, networkToPlug });
          var revertionMessage = new ArticlesDisconnectedFromNetworkMessage(this, new IIdentifiable<string>[] { networkToRemove, networkToPlug });
          transactionContext = new TransactionContext(ConnectWithNetwork, message, revertionMessage);
          commandResult = new CommandResult { TransactionContext = transactionContext, Facts = new Object[] { networkToRemove, networkToPlug } };
        }
      }
      finally
      {
        // Runs in finally, so the statistic is recorded even if building the result throws; the
        // connection type comes from networkToRemove.
        var args = new Dictionary<string, string>
                   {
                     { "ConnectionType", networkToRemove.NetworkType },
                   };
        StatisticsService.RecordAsync(StatisticsEventIds.UsedDragAndDropToConnectModules, args, LocaleAppComponent.CurrentCulture.TwoLetterISOLanguageName);
      }

      return commandResult;
    }

    #endregion
  }
}
