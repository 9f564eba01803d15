/*
 * Keeps at most one selected item per software group after an existing-software item is toggled.
 * Select sets the item's flag, then clears other selected existing items in the same group, and
 * then walks the groups found in the new-software list. In each of those groups it clears selected
 * new items if an existing item is selected, or otherwise keeps only the first selected new item.
 * All state lives in the two lists held by the shared core.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;
using Cyravex.Collections;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    public class ExistingSoftwareSelector
    {
        private readonly SoftwareSelectorCore _core;

        public ExistingSoftwareSelector(SoftwareSelectorCore core)
        {
            _core = core;
        }
        
        /// <summary>
        /// Only acts when selecting. Deselecting an item never re-selects or clears another
        /// existing item.
        /// </summary>
        private void CheckAllExistingSoftware(ExistingSoftware existingSoftware, bool isSelected)
        {
            if (isSelected)
            {
                foreach (var software in _core.ExistingSoftwareList)
                {
                    if (software != existingSoftware && software.SoftwareGroup == existingSoftware.SoftwareGroup &&
                        software.IsSelected)
                    {
                        software.IsSelected = false;
                    }
                }
            }
        }

        private void CheckAllNewSoftware()
        {
            _core.NewSoftwareList.Select(item => item.SoftwareGroup).Distinct().ForEach(CheckOneNewSoftwareGroup);
        }

        /// <summary>
        /// Example for group "A" with no existing item selected and new items N1 and N2 both
        /// selected: N1 stays selected and sets the flag, so N2 is cleared. If an existing "A" item
        /// is selected, both are cleared.
        /// </summary>
        private void CheckOneNewSoftwareGroup(string softwareGroup)
        {
            var anyExistingSoftwareSelected = _core.ExistingSoftwareList
                .Any(software => software.SoftwareGroup == softwareGroup && software.IsSelected);

            foreach (var software in _core.NewSoftwareList)
            {
                if (software.SoftwareGroup == softwareGroup && software.IsSelected)
                {
                    if (anyExistingSoftwareSelected)
                    {
                        software.IsSelected = false;
                    }
                    else
                    {
                        anyExistingSoftwareSelected = true;
                    }
                }
            }
        }

        public void Select(ExistingSoftware existingSoftware, bool isSelected)
        {
            // Returns early when the state is unchanged, so no group clean-up runs for a no-op
            // toggle.
            if (existingSoftware.IsSelected == isSelected)
            {
                return;
            }

            existingSoftware.IsSelected = isSelected;
            // Existing items are cleaned first so that the new-software pass sees the final
            // existing selection.
            CheckAllExistingSoftware(existingSoftware, isSelected);
            CheckAllNewSoftware();
        }
    }
}
