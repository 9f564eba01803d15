/*
 * Base class for this configurator's triggered actions, with checks shared by several of them. It
 * reports no id as preferred. It tells whether the current device's power supply belongs to the
 * Siplus group. It also sets an option's visibility from a condition.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions
{
    internal abstract class SitopTriggeredAction : TriggeredActionBase
    {
        /// <summary>
        /// Returns false for every id, whatever its value.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        internal bool IsSiplusPowerSupply(
            Device device,
            ISolutionGraph solutionGraph,
            IGroupService groupService
        )
        {
            if (null == device)
            {
                throw new ArgumentNullException("device");
            }
            if (null == groupService)
            {
                throw new ArgumentNullException("groupService");
            }

            // A missing power supply is raised as an exception rather than returned as false.
            Article powerSupply = Dc24VoltNetworkHelper.GetPowerSupplyArticle(device, solutionGraph);
            if (null == powerSupply)
            {
                throw new Exception("no power supply module available.");
            }
            return groupService.IsMemberOfGroup(powerSupply.Mlfb, "Siplus");
        }

        internal void SetVisibility(
            UserSelectionConfiguratorBusinessObject option,
            Func<bool> condition
        )
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }
            if (null == condition)
            {
                throw new ArgumentNullException("condition");
            }

            // The condition is evaluated once, at this call, so a later change to what it reads
            // needs another call.
            option.Visible = condition();
        }
    }
}
