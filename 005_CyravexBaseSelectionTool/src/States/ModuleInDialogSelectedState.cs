/*
 * Module selection shown in a dialog. It extends ApplicationModuleSelectedState with a background
 * module name, an identifiable object and a view name, each stored under a key equal to its
 * property name.
 */
using Cyravex.Collections.Generic;

namespace Cyravex.Base.SelectionTool.States
{

    public class ModuleInDialogSelectedState : ApplicationModuleSelectedState
    {

        #region Constructor
        public ModuleInDialogSelectedState()
        {
            // Runs after the base constructor, so six keys end up registered: the three base keys,
            // then these three.
            InputKeys.Add("BackgroundAppModule");
            InputKeys.Add("Identifiable");
            InputKeys.Add("View");
        }
        #endregion // Constructor

        #region Properties
        public string BackgroundAppModule
        {
            get
            {
                return KeyValues.GetKeyValue("BackgroundAppModule") as string;
            }
            set
            {
                KeyValues.SetKeyValue("BackgroundAppModule", value);
            }
        }
        public IIdentifiable<string> Identifiable
        {
            get
            {
                // Yields null when the stored object does not implement IIdentifiable<string>.
                return KeyValues.GetKeyValue("Identifiable") as IIdentifiable<string>;
            }
            set
            {
                KeyValues.SetKeyValue("Identifiable", value);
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
