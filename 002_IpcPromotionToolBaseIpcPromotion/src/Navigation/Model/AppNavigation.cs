/*
 * The root navigation node, with the type name "AppNavigation" and a fixed Sort of 0.
 */
using System;
using System.Diagnostics;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    [Serializable]
    [DebuggerDisplay("Id={Id}, Type={Type}")]
    public class AppNavigation : NavigationElement
    {
        public AppNavigation() : base(typeof(AppNavigation).Name, 0) { }
    }   
}
