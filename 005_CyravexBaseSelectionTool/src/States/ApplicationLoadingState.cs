namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This state represents the applcation in the loading-state.
    /// </summary>
    public class ApplicationLoadingState : ApplicationState
    {
        #region Constructor

        /// <summary>
        /// Carries no input keys.
        /// </summary>
        public ApplicationLoadingState()
        {
        }

        #endregion // Constructor
    }
}
