/*
 * State for waiting on input. It carries a background module name and a view name, each under a
 * key equal to its property name.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.Base.SelectionTool.States
{

    /// <summary>
    /// This state represents the applcation in the InputStat.
    /// </summary>
    public class ApplicationWaitingForInputState : ApplicationState
    {
        #region Constructor

        public ApplicationWaitingForInputState()
        {
            // ModuleInDialogSelectedState registers these same two key strings for its own
            // properties.
            InputKeys.Add("BackgroundAppModule");
            InputKeys.Add("View");
        }

        #endregion // Constructor

        #region Properties

        public string BackgroundAppModule
        {
            get
            {
                // Returns null when the stored value is not a string, since as does not throw.
                return KeyValues.GetKeyValue("BackgroundAppModule") as string;
            }
            set
            {
                KeyValues.SetKeyValue("BackgroundAppModule", value);
            }
        }
        public string View
        {
            get
            {
                return KeyValues.GetKeyValue("View") as string;
            }
            set
            {
                KeyValues.SetKeyValue("View", value);
            }
        }
        #endregion // Properties
    }
}
