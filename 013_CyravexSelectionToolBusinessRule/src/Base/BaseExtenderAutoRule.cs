/*
 * Renumbers rack positions from 0 so extender racks come first, each group keeping its previous
 * relative order.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Article = Cyravex.Business.SelectionTool.Model.Article;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public class BaseExtenderAutoRule : BaseDeviceAutoRule
  {
    protected void SetExtendersRackPostion(ISolutionGraph solutionGraph, IEnumerable<Rack> extenderRacks, IEnumerable<Rack> otherRacks)
    {
      // Example: extenders at 3 and 1 and others at 0 and 2 become extenders 0 (was 1) and 1 (was
      // 3), then others 2 (was 0) and 3 (was 2).
      int rackPos = 0;
      foreach (var rack in extenderRacks.OrderBy(rack => RackHelper.GetRackPosition(solutionGraph, rack)))
      {
        RackHelper.SetRackPosition(solutionGraph, rack, rackPos);
        rackPos++;
      }
      foreach (var rack in otherRacks.OrderBy(rack => RackHelper.GetRackPosition(solutionGraph, rack)))
      {
        RackHelper.SetRackPosition(solutionGraph, rack, rackPos);
        rackPos++;
      }
    }
  }
}
