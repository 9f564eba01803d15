/*
 * A navigation node for a group of modules, identified by its group id and ordered by Sort;
 * IconName is not a constructor argument and is set afterwards.
 */
using System;
using System.Diagnostics;
using Cyravex;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    [Serializable]
    [DebuggerDisplay("Id={Id}, Type={Type}, GroupId={GroupId}, Sort={Sort}")]
    public class AppModuleGroup : NavigationElement
    {
        public AppModuleGroup(string groupId, int sort)
            : base(typeof(AppModuleGroup).Name, sort)
        {
            GroupId = groupId;
        }

        [Persistent] public string GroupId { get; private set; }

        [Persistent] public string IconName { get; set; }
    }
}
