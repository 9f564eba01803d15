/*
 * State for closing after an error. It carries one input, the LastApplicationModule name, held in
 * the inherited key-value store.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This state represents the applcation in the closing-on-error-state.
    /// </summary>
    public class ApplicationClosingOnErrorState : ApplicationState
    {
        #region Constructor

        public ApplicationClosingOnErrorState()
        {
            // This key string must match the one the property below reads and writes.
            InputKeys.Add("LastApplicationModule");
        }

        #endregion // Constructor

        #region Properties

        public string LastApplicationModule
        {
            get
            {
                return KeyValues.GetKeyValue("LastApplicationModule") as string;
            }
            set
            {
                KeyValues.SetKeyValue("LastApplicationModule", value);
            }
        }
        #endregion // Properties
    }
}
