/*
 * Auto rule that gives each connector of every WirelessLan fact a physical connection. When
 * gathers the distinct connectors, records each one as a when result, and returns true even when
 * none are found. Then reads those connectors back and skips any that already have a connection
 * without a transmission medium. It creates and adds a connection for each of the rest. Finally it
 * inserts a RulePassedFact for this rule.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.TransmissionMediums.WirelessLan.Auto
{
  public class AddPhysicalConnectionAutoRule : BaseRule
  {
    public AddPhysicalConnectionAutoRule()
    {
      RuleType = "Auto";
    }

    public override void Then()
    {
      base.Then();

      var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

      if (solutionGraph == null)
      {
        // Then cannot work without the global solution graph, so it fails with a RuleException
        // instead of skipping.
        throw new RuleException(this, "missing solution graph");
      }

      var connectors = GetWhenResultObjects<IConnector>();


      foreach (var connector in connectors)
      {
        // This skip means a second run adds no further medium-less connection to the same
        // connector.
        if(solutionGraph.GetPhysicalConnections(connector).Where(conn => conn.TransmissionMedium == null).ToList().Count > 0)
        {
          continue;
        }

        // The connector is passed both as the connector and as an Identifiable. The `as` cast
        // yields null for a connector that is not Identifiable.
        PhysicalConnection physicalConnection = SolutionFactory.CreatePhysicalConnection(connector, connector as Identifiable);
        solutionGraph.AddPhysicalConnection(connector, physicalConnection);
      }

      FactLocator.Insert(new RulePassedFact<AddPhysicalConnectionAutoRule>(), this);
    }

    public override bool When()
    {
      // The base result is not used here, so this When returns true even if the base check fails.
      base.When();

      List<IConnector> connectors = new List<IConnector>();

     var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

      foreach(var wlan in FactLocator.Resolve<Cyravex.Business.SelectionTool.Model.Network.WirelessLan>(this).ToList())
      {
        foreach (var connectorTuple in solutionGraph.GetConnectors(wlan))
        {
          // A connector shared by several WLANs, or listed twice, is recorded only once.
          if(!connectors.Contains(connectorTuple.Item1))
          {
            connectors.Add(connectorTuple.Item1);
          }
        }
      }

      foreach (IConnector connector in connectors)
      {
        WhenResults.Add(new RuleConstraint(connector, this));
      }

      return true;
    }
  }
}
