/*
 * A navigation node for one application module that carries its module id and flags for
 * headquarter and regional use; its type name is the class name "AppModule", which the graph
 * factory reads back to pick this constructor.
 */
using System;
using System.Diagnostics;
using Cyravex;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    [Serializable]
    [DebuggerDisplay("Id={Id}, Type={Type}, ModuleId={ModuleId}, Sort={Sort}")]
    public class AppModule : NavigationElement
    {
        public AppModule(string moduleId, int sort, bool isHeadquaterAllowed, bool isRegionalAllowed)
            : base(typeof(AppModule).Name, sort)
        {
            ModuleId = moduleId;
            IsHeadquaterAllowed = isHeadquaterAllowed;
            IsRegionalAllowed = isRegionalAllowed;
        }

        [Persistent] public bool IsHeadquaterAllowed { get; set; }

        [Persistent] public bool IsRegionalAllowed { get; set; }

        [Persistent] public string ModuleId { get; private set; }
    }
}
