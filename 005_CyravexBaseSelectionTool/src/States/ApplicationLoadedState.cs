namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This state represents the applcation in the loaded-state.
    /// </summary>
    public class ApplicationLoadedState : ApplicationState
    {
        #region Constructor

        /// <summary>
        /// Carries no input keys.
        /// </summary>
        public ApplicationLoadedState()
        {
        }

        #endregion // Constructor
    }
}
