using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    /// <summary>
    /// Abstract class for all actions to modify values of ASI master and ASI slaves.
    /// </summary>
    internal abstract class AsiTriggeredAction : TriggeredActionBase
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AsiTriggeredAction"/> class.
        /// </summary>
        /// <param name="host"></param>
        protected AsiTriggeredAction(IAsiConfiguratorHost host)
        {
            // Every derived action reads and filters the ASI system compositions through this
            // host.
            Host = host;
        }

        #endregion

        #region properties

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        protected IAsiConfiguratorHost Host { get; private set; }

        #endregion

        #region protected methods

        /// <summary>
        /// Whether the action should be executed earlier than others.
        /// </summary>
        /// <param name="id">The problem id.</param>
        /// <returns></returns>
        protected override bool IsPrefered(string id)
        {
            // No ASI action is preferred for any problem id; they all run with normal priority.
            return false;
        }

        #endregion
    }
}
