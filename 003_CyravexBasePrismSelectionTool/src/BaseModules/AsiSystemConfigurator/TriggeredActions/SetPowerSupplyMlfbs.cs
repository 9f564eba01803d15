/*
 * Computes the power supply articles offered in each ASI system composition's power supply article
 * option, and runs again when the power supply type changes. A hidden option gets an empty list.
 * Otherwise the supported members of the AsInterface PowerSupply group are split by whether they
 * are also in the DataDecouplingModule group. Power24V keeps the members outside that group,
 * AsiPower keeps the members inside it, and any other type gives an empty list. The result goes to
 * SetAvailableValuesAndSelectValue of the base.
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
    /// Sets the available power supplies, depending on the settings like the module type, the network topology and the user input.
    /// </summary>
    internal class SetPowerSupplyMlfbs : AsiTriggeredAction
    {
        #region variables

        /// <summary>
        /// This product catalog is used for the group lookups; it is assigned once in the
        /// constructor.
        /// </summary>
        private readonly IProductService _productService;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetPowerSupplyMlfbs"/> class.
        /// </summary>
        /// <param name="productService"></param>
        /// <param name="host"></param>
        public SetPowerSupplyMlfbs(IProductService productService, IAsiConfiguratorHost host) : base(host)
        {
            _productService = productService;
        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AsiPowerSupplyType";
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var asiPowerSupply = AsiStructureHelper.GetAsiPowerSupplyMlfbOption(model, composition);

                var mlfbs = GetAvailableAsiPowerSupplies(model, composition, asiPowerSupply);
                SetAvailableValuesAndSelectValue(asiPowerSupply, mlfbs);
            }
        }

        private IEnumerable<string> GetAvailableAsiPowerSupplies(IGraph model, UserSelectionConfiguratorComposition composition, UserSelectionConfiguratorOptionalString option)
        {
            // PowerSupplyVisibility hides this option when the type is None, so a None type ends
            // here with no articles.
            if (!option.Visible)
            {
                return Enumerable.Empty<string>();
            }

            var powerSupplyMlfbs = _productService.GetArticleGroupMembers("AsInterface", EditionsFilterMode.SupportedOnly, "PowerSupply").ToList();
            var powerSupplyType = AsiStructureHelper.GetPowerSupplyTypeOption(model, composition);

            // Example: if article A is in both groups and article B is only in PowerSupply,
            // Power24V offers B and AsiPower offers A.
            if (powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.Power24V"))
            {
                //exclude all ASI power supplies
                return powerSupplyMlfbs.Where(mlfb => !_productService.IsMemberOfArticleGroup(mlfb, "DataDecouplingModule"));
            }
            if (powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.AsiPower"))
            {
                //exclude all other power supplies
                return powerSupplyMlfbs.Where(mlfb => _productService.IsMemberOfArticleGroup(mlfb, "DataDecouplingModule"));
            }
            // This is reached for a visible option whose type is neither Power24V nor AsiPower,
            // such as an unset one; the option then gets no articles.
            return Enumerable.Empty<string>(); //should never be the case
        }

        #endregion
    }
}
