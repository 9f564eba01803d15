namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This state represents the applcation in the modules-loaded-state.
    /// </summary>
    public class ApplicationModulesLoadedState : ApplicationState
    {
        #region Constructor

        /// <summary>
        /// Carries no input keys beyond the base state.
        /// </summary>
        public ApplicationModulesLoadedState()
        {
        }

        #endregion // Constructor
    }
}
