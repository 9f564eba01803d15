using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model
{
    /// <summary>
    /// Saves the selection of an IWLAN device together with an action that marks the device as
    /// incomplete while a visible required option has no value; the IWLAN rule
    /// "ConfigurationIncomplete" reads this device property.
    /// </summary>
    internal class IwlanPersistenceManagerWithActions : UserSelectionPersistenceManager
    {
        public IwlanPersistenceManagerWithActions(ILogger logger, IBusinessObject identifiable, IUserSelectionService userSelectionService)
            : base(logger, identifiable, userSelectionService)
        {
        }

        /// <summary>
        /// The state is read when the sequence is enumerated, before the action is yielded.
        /// </summary>
        private IEnumerable<Action> GetActions(IGraph model)
        {
            var device = (Device)Identifiable;
            var isConfigurationIncomplete = IsConfigurationIncomplete(model);

            yield return () => device.SetProperty("ConfigurationIncomplete", isConfigurationIncomplete, true);
        }

        private static bool IsConfigurationIncomplete(IGraph model)
        {
            return model.Nodes.OfType<UserSelectionConfiguratorOptionalValueBase>().Any(option => option.IsRequired && option.Visible && !option.HasValue);
        }

        public override void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            if (null == Identifiable)
            {
                return;
            }

            LastSavedSelections = UserSelectionHelper.GetFormattedUserSelections(model);
            var actions = GetActions(model);
            UserSelectionService.Save(Identifiable, mlfbs, MlfbsToKeep, LastSavedSelections, UserSelectionsKey, actions);
        }
    }
}
