/*
 * Triggered action that fills the main page connection option with the two connection identifiers.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
    using System.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

    internal class InitializeMainPage : SimaticNetSoftwareConfiguratorTriggeredAction
    {
        #region Construction

        public InitializeMainPage(SimaticNetSoftwareConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {}

        #endregion

        #region Properties

        public override IEnumerable<string> Triggers
        {
            // Fires on the name CreateRootGraph gives the graph root.
            get { yield return "SimaticNetSoftwareConfigurator"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the MainPage Connection option and hands it, together with Connections in
        /// WithDevice, Individually order, to the base method SetAvailableValuesAndSelectValue;
        /// changedOptions is not read.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectionOption = SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model);
            SetAvailableValuesAndSelectValue(connectionOption, SimaticNetConstants.Connections);
        }

        #endregion
    }
}
