using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    /// <summary>
    /// Sets the available ASI masters, depending on the settings like the module type or the network topology
    /// </summary>
    internal class SetAsiMasterMlfbs : AsiTriggeredAction
    {
        #region variables

        private readonly IProductService _productService;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAsiMasterMlfbs"/> class.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="host"></param>
        public SetAsiMasterMlfbs(IProductService productService, IAsiConfiguratorHost host) : base(host)
        {
            _productService = productService;
        }

        #endregion

        #region properties

        /// <summary>
        /// The host's triggers come first, then the device type, since both change which masters
        /// fit.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {          
                foreach (var trigger in Host.AsiMasterTriggers)
                {
                    yield return trigger;
                }
                yield return "AsiMasterDeviceType";
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var asiMasterMlfb = AsiStructureHelper.GetAsiMasterMlfbOption(model, composition);

                var mlfbs = GetAvailableAsiMasters(model, composition);
                SetAvailableValuesAndSelectValue(asiMasterMlfb, mlfbs);
            }
        }

        /// <summary>
        /// Returns an empty list when the host gives no device type, which empties the master
        /// choice.
        /// </summary>
        public IEnumerable<string> GetAvailableAsiMasters(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            var deviceType = Host.GetDeviceTypeForAsiMaster(model, composition);
            if (deviceType == null)
            {
                return Enumerable.Empty<string>();
            }

            // Only supported editions in the AsiMaster group of the device type are considered.
            var masters = _productService.GetArticleGroupMembers(deviceType, EditionsFilterMode.SupportedOnly, "AsiMaster");

            //futher filter the masters depending on whether failsafe masters are allowed and whether a network type is selected
            var mastersAllowedByFailsafe = GetMasterMlfbByFailsafe(model, masters);
            var networkType = Host.GetNetworkType(model);

            // The network filter applies only to the NetworkTransitions device type when a network
            // type is set; otherwise only the failsafe filter is used.
            if (string.IsNullOrEmpty(networkType) || deviceType != "NetworkTransitions")
            {
                //if no network type is selected or devicetype is not networkTransition then there is no need to worry about network transitions
                return mastersAllowedByFailsafe;
            }

            //further filter the masters depending on whether the network transitions support the selected network type
            return GetMasterMlfbByNetworkType(networkType, mastersAllowedByFailsafe);
        }

        private IEnumerable<string> GetMasterMlfbByFailsafe(IGraph model, IEnumerable<string> masters)
        {
            // When failsafe masters are not allowed, members of the Failsafe group are removed;
            // otherwise every master is kept.
            return !Host.IsFailsafeMasterAllowed(model) ? masters.Where(mlfb => !_productService.IsMemberOfArticleGroup(mlfb, "Failsafe")) : masters;
        }

        /// <summary>
        /// The network type is used as an article property name; masters whose property is not true
        /// are dropped.
        /// </summary>
        private IEnumerable<string> GetMasterMlfbByNetworkType(string networkType, IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(mlfb => _productService.GetArticlePropertyValue(mlfb, networkType).AsBool());
        }

        #endregion
    }
}
