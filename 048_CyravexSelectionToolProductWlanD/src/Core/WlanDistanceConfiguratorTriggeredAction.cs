using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core
{
    /// <summary>
    ///     Base class for the triggered actions of the WLAN distance configurator.
    /// </summary>
    internal abstract class WlanDistanceConfiguratorTriggeredAction : TriggeredActionBase
    {
        #region Constructors

        /// <summary>
        /// Keeps the shared services for use by derived actions.
        /// </summary>
        protected WlanDistanceConfiguratorTriggeredAction(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
        {
            WlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        #endregion

        #region Properties

        protected WlanDistanceConfiguratorMetaInfos WlanDistanceConfiguratorMetaInfos { get; private set; }

        #endregion

        #region Overrides of TriggeredActionBase

        /// <summary>
        /// Checks if id is preferred for selection when there are multiple items in available values list. Since not used, it is always false.
        /// </summary>
        /// <param name="id">id of the value</param>
        /// <returns>always false</returns>
        protected override bool IsPrefered(string id)
        {
            // No value is preferred, so the base class never favours one id over another when it
            // picks from several available values.
            return false;
        }
        
        #endregion
    }
}
