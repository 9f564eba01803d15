using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    /// <summary>
    /// Keeps one selected item per software group when a new software entry is ticked.
    /// </summary>
    public class NewSoftwareSelector
    {
        private readonly SoftwareSelectorCore _core;

        public NewSoftwareSelector(SoftwareSelectorCore core)
        {
            _core = core;
        }

        /// <summary>
        /// Selecting a new item clears every other selected item, new or existing, of its group;
        /// deselecting changes nothing else.
        /// </summary>
        public void Select(NewSoftware newSoftware, bool isSelected)
        {
            if (newSoftware.IsSelected == isSelected)
            {
                return;
            }

            newSoftware.IsSelected = isSelected;
            if (!isSelected)
            {
                return;
            }

            foreach (var software in _core.NewSoftwareList)
            {
                if (software != newSoftware && software.SoftwareGroup == newSoftware.SoftwareGroup)
                {
                    software.IsSelected = false;
                }
            }

            foreach (var software in _core.ExistingSoftwareList)
            {
                if (software.SoftwareGroup == newSoftware.SoftwareGroup)
                {
                    software.IsSelected = false;
                }
            }
        }
    }
}
