/*
 * Holds the display settings of one rules viewer: the visualization mode, whether to show the
 * device name, the object being checked, and the icon size and margin; a new instance starts with
 * Small32 icons and margin "8,0".
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Controls.Icons;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects
{
    public class RulesMetaInfos
    {
        #region Constructors

        public RulesMetaInfos()
        {
            IconSize = IconSizes.Small32;
            Margin = "8,0";
        }

        #endregion Constructors

        #region Properties

        public VisualizationMode Mode { get; set; }

        public bool ShowDeviceName { get; set; }

        /// <summary>
        /// MasterViewModel.Refresh writes the checked object here, so every holder of this instance
        /// sees the change.
        /// </summary>
        public Identifiable Source { get; set; }
        public IconSizes IconSize { get; set; }
        public string Margin { get; set; }

        #endregion Properties
    }
}
