using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
  internal partial class CalculationServiceEt200Al
  {
    /// <summary>
    /// The ET200 address space table, with the share of each IO-Link master added to its row in
    /// both directions, as in the address space summary values.
    /// </summary>
    private DataTable CalculateDetailedAdressSpaceWithIoLink(Device device, ISolutionGraph solutionGraph)
    {
      return DetailedCalculationHelper.CalculateDetailedAdressSpaceForEt200(device, solutionGraph, ProductService,
        module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "IoLink")
          ? GetAdressSpaceByte(module.Properties.GetKeyValue("AddressSpaceIoLinkMaster") as string)
          : ValueWithUnit.CreateNull(Unit.Bit));
    }
  }
}
