using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs
{
    public partial class CableMangerViewModel
    {
        /// <summary>
        /// Edit mode: the cables that fit the plugs already on both ends; a plug that also carries
        /// other cables stays as it is. The mode (pre-assembled or sold by length) follows the
        /// existing cable.
        /// </summary>
        private void InitByExistingCable()
        {
            var leftBlockedPlugMlfb = (_existingLeftConnector as Article)?.Mlfb;
            var rightBlockedPlugMlfb = (_existingRightConnector as Article)?.Mlfb;

            var assembleCablesAllowed = IsAssembleCablesAllowed();
            var existingIsPreassembled = _configuratorCore.ProductService.GetArticlePropertyValue(_existingCable.Mlfb, "Preassambled").AsBool();
            _useAssembleCable = assembleCablesAllowed && existingIsPreassembled;

            InitUsableCables(GetPossiblePlugMlfbs(leftBlockedPlugMlfb, rightBlockedPlugMlfb), assembleCablesAllowed);
        }

        /// <summary>
        /// New connection: the cables of every cable type that has a plug for one of the two ports.
        /// Pre-assembled cables are offered only where both ports allow them.
        /// </summary>
        private void InitByNewCable()
        {
            var assembleCablesAllowed = IsAssembleCablesAllowed();
            if (!assembleCablesAllowed)
            {
                _useAssembleCable = false;
            }

            InitUsableCables(GetPossiblePlugMlfbs(null, null), assembleCablesAllowed);
        }

        /// <summary>
        /// A cable type is usable when one of the given plugs belongs to it; without any, no cable
        /// is usable.
        /// </summary>
        private void InitUsableCables(IEnumerable<string> plugMlfbs, bool assembleCablesAllowed)
        {
            var plugGroups = plugMlfbs.Where(mlfb => !string.IsNullOrEmpty(mlfb))
                .SelectMany(mlfb => _configuratorCore.GroupService.GetGroupNames(mlfb)).Distinct().ToList();
            var cableGroups = GetAllCableTypes().Where(cableType => plugGroups.Contains(cableType)).ToArray();

            if (!cableGroups.Any())
            {
                _allUsableCables = new List<Cable>();
                return;
            }

            FillAllUsableCables(cableGroups, assembleCablesAllowed);
        }
    }
}
