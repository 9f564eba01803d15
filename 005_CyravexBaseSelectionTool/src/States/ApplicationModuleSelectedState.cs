/*
 * State for a module selection, carrying three inputs: the module name, a sub-module name and an
 * untyped extra object. Each is stored under a key equal to its property name, and the
 * ModuleIn...SelectedState classes inherit all three.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.Base.SelectionTool.States
{
    public class ApplicationModuleSelectedState : ApplicationState
    {
        #region Constructor

        public ApplicationModuleSelectedState()
        {
            // A base constructor runs before a derived one, so keys added by subclasses are
            // registered after these.
            InputKeys.Add("AppModule");
            InputKeys.Add("AdditionalInformation");
            InputKeys.Add("SubModule");
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Typed as object, so the stored value comes back uncast.
        /// </summary>
        public object AdditionalInformation
        {
            get
            {
                return KeyValues.GetKeyValue("AdditionalInformation");
            }
            set
            {
                KeyValues.SetKeyValue("AdditionalInformation", value);
            }
        }

        public string AppModule
        {
            get
            {
                return KeyValues.GetKeyValue("AppModule") as string;
            }
            set
            {
                KeyValues.SetKeyValue("AppModule", value);
            }
        }

        public string SubModule
        {
            get
            {
                return KeyValues.GetKeyValue("SubModule") as string;
            }
            set
            {
                KeyValues.SetKeyValue("SubModule", value);
            }
        }
        #endregion // Properties
    }
}
