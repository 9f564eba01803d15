/*
 * Common base for the configurator's triggered actions; it keeps the meta infos passed at
 * construction for subclasses to read.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core
{
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

    internal abstract class SimaticNetSoftwareConfiguratorTriggeredAction : TriggeredActionBase
    {
        #region Construction

        protected SimaticNetSoftwareConfiguratorTriggeredAction(SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            SimaticNetSoftwareConfiguratorMetaInfos = metaInfos;
        }

        #endregion

        #region Properties

        protected SimaticNetSoftwareConfiguratorMetaInfos SimaticNetSoftwareConfiguratorMetaInfos { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false for every id, so no value is reported as preferred.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }

        #endregion
    }
}
