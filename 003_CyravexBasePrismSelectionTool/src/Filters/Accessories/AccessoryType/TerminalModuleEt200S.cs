using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.Base.Prism.SelectionTool.Filters.Accessories.AccessoryType
{
    /// <summary>
    /// Terminal modules of ET200S: a 400 V module (motor starter) gets a terminal module with infeed when the
    /// 400 V load group to its left cannot take it, and one without infeed when it joins that group.
    /// </summary>
    public class TerminalModuleEt200S : IAccessoryTypeFilter
    {
        #region Fields

        /// <summary>
        /// The terminal modules with infeed and their counterparts without infeed.
        /// </summary>
        private static readonly IDictionary<string, string> InfeedToNonInfeedTerminalModules = new Dictionary<string, string>
        {
            { Mlfbs.Et200S.Terminalmodules.TmDirectStarterInfeed, Mlfbs.Et200S.Terminalmodules.TmDirectStarterNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.TmDirectStarterFInfeed, Mlfbs.Et200S.Terminalmodules.TmDirectStarterFNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.TmReverseStarterInfeed, Mlfbs.Et200S.Terminalmodules.TmReverseStarterNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.TmReverseStarterFInfeed, Mlfbs.Et200S.Terminalmodules.TmReverseStarterFNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.TmWendeStarterInfeed, Mlfbs.Et200S.Terminalmodules.TmWendeStarterNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.TmDirectSoftStarterInfeed, Mlfbs.Et200S.Terminalmodules.TmDirectSoftStarterNonInfeed },
            { Mlfbs.Et200S.Terminalmodules.PmdF4Infeed, Mlfbs.Et200S.Terminalmodules.PmdF4NoInfeed }
        };

        private readonly IGroupService _groupService;
        private readonly IProductService _productService;

        #endregion

        #region Constructors

        public TerminalModuleEt200S(IProductService productService, IGroupService groupService)
        {
            _productService = productService;
            _groupService = groupService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null when the module is no 400 V module or its place is unknown, else whether it needs an infeed.
        /// </summary>
        private bool? NeedsInfeed(string catalogMlfb, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            if (device == null || slot == null || !_groupService.IsMemberOfGroup(catalogMlfb, "Module400V"))
            {
                return null;
            }

            return CalculationServiceEt200S.CalculateLoadGroup400VIsFull(device, solutionGraph, slot, catalogMlfb, _productService);
        }

        #endregion

        #region IAccessoryTypeFilter Member

        /// <summary>
        /// With infeed needed, the terminal modules without infeed are hidden and one with infeed is selected;
        /// otherwise one without infeed is selected.
        /// </summary>
        public void FilterItems(IProductDefinitionGraph accessoryTypeGraph, string catalogMlfb, IEnumerable<Group> accessoryGroups, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            var needsInfeed = NeedsInfeed(catalogMlfb, device, slot, solutionGraph);
            if (!needsInfeed.HasValue)
            {
                return;
            }

            if (needsInfeed.Value)
            {
                AccessoryTypeHelper.SelectArticleOfArticleGroup(accessoryTypeGraph, accessoryGroups, _productService, "Infeed", "NoInfeed");
            }
            else
            {
                AccessoryTypeHelper.SelectArticleOfArticleGroup(accessoryTypeGraph, accessoryGroups, _productService, "NoInfeed", null);
            }
        }

        public bool HasAccessoriesType(string catalogMlfb, Slot slot, ISolutionGraph solutionGraph)
        {
            return true;
        }

        /// <summary>
        /// Swaps each terminal module for its counterpart with or without infeed, as the place of the module
        /// asks; numbers without a counterpart pass unchanged.
        /// </summary>
        public IEnumerable<string> MapAccesoryMlfbs(string catalogMlfb, IEnumerable<string> accessoryMlfbs, Device device, Slot slot, ISolutionGraph solutionGraph)
        {
            var needsInfeed = NeedsInfeed(catalogMlfb, device, slot, solutionGraph);
            if (!needsInfeed.HasValue)
            {
                return accessoryMlfbs;
            }

            var mapping = needsInfeed.Value
                ? InfeedToNonInfeedTerminalModules.ToDictionary(pair => pair.Value, pair => pair.Key)
                : InfeedToNonInfeedTerminalModules;
            return accessoryMlfbs.Select(mlfb => mapping.ContainsKey(mlfb) ? mapping[mlfb] : mlfb).ToList();
        }

        #endregion
    }
}
