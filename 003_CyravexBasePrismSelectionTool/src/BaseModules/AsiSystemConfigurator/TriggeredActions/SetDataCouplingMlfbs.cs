/*
 * For each ASI system composition, computes which data decoupling module articles its decoupling
 * article option offers, and hands them to SetAvailableValuesAndSelectValue. A hidden option gets
 * an empty list. A visible option gets the supported members of the AsInterface
 * DataDecouplingModule group that are not also in the PowerSupply group. Of those, it keeps only
 * the ones that belong to the device type the host reports for the composition's master. The
 * action runs again on changes of the master device type, master article, power supply type and
 * data coupling type.
 */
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
    /// Sets the available data decoupling modules, depending on the settings like the module type and the user input.
    /// </summary>
    internal class SetDataCouplingMlfbs : AsiTriggeredAction
    {
        #region variables

        /// <summary>
        /// This product catalog answers the group-membership and device-type queries; it is
        /// assigned once in the constructor.
        /// </summary>
        private readonly IProductService _productService;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetDataCouplingMlfbs"/> class.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="host"></param>
        public SetDataCouplingMlfbs(IProductService productService, IAsiConfiguratorHost host) : base(host)
        {
            _productService = productService;
        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AsiMasterDeviceType";
                yield return "AsiMasterMlfb";
                yield return "AsiPowerSupplyType";
                yield return "AsiDataCouplingType";
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var asiDataDecoupling = AsiStructureHelper.GetAsiDecouplingMlfbOption(model, composition);

                var mlfbs = GetAvailableAsiDataDecoupling(model, composition, asiDataDecoupling);
                SetAvailableValuesAndSelectValue(asiDataDecoupling, mlfbs);
            }
        }

        private IEnumerable<string> GetAvailableAsiDataDecoupling(IGraph model, UserSelectionConfiguratorComposition composition, UserSelectionConfiguratorOptionalString option)
        {
            // Visibility is only read here, while DataCouplingMlfbsVisibility sets it; a hidden
            // option gets no articles.
            if (!option.Visible)
            {
                return Enumerable.Empty<string>();
            }

            // ToList fetches the group members once; the Where filters stay deferred and run only
            // when the result is enumerated.
            var dataDecouplingMlfbs = _productService.GetArticleGroupMembers("AsInterface", EditionsFilterMode.SupportedOnly, "DataDecouplingModule").ToList()
                .Where(mlfb => !_productService.IsMemberOfArticleGroup(mlfb, "PowerSupply"));

            var deviceType = Host.GetDeviceTypeForAsiMaster(model, composition);
            return dataDecouplingMlfbs.Where(mlfb => _productService.IsMemberOfDeviceType(mlfb, deviceType));
        }
        #endregion
    }
}
