using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Memory card and SIPLUS signal board of S7-1200 CPUs: the standard CPUs of <see cref="Mlfbs.S71200.Cpus"/>
    /// are not offered the SIPLUS signal board.
    /// </summary>
    public class CpusS71200 : IAccessoryTypeFilter
    {
        #region Implementation of IAccessoryTypeFilter

        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            if (!Mlfbs.S71200.Cpus.Contains(catalogMlfb))
            {
                return;
            }

            var siplusSignalBoards = accessoryGroups.SelectMany(accessoryTypeGraph.GetOptionsFromGroup).OfType<ArticleOption>()
                .SelectMany(accessoryTypeGraph.GetOptionValues).OfType<ArticleOptionValue>()
                .Where(value => accessoryTypeGraph.GetArticle(value)?.Mlfb == Mlfbs.S71200.SignalBoard.SiplusSigbo)
                .ToList();
            siplusSignalBoards.ForEach(value => value.DefaultVisible = false);
        }

        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            return true;
        }

        /// <summary>
        /// A SIPLUS signal board carried over to one of these CPUs is dropped.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            return Mlfbs.S71200.Cpus.Contains(catalogMlfb)
                ? accessoryMlfbs.Where(mlfb => mlfb != Mlfbs.S71200.SignalBoard.SiplusSigbo).ToList()
                : accessoryMlfbs;
        }

        #endregion
    }
}
