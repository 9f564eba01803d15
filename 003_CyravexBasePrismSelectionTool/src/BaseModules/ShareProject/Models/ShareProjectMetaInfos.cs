/*
 * Holds the visualization mode that MasterViewModel compares to choose between an icon button and
 * an icon button with text.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models
{
    public class ShareProjectMetaInfos
    {
        public ShareProjectMetaInfos(ShareProjectConstants.VisualizationMode visualizationMode)
        {
            VisualizationMode = visualizationMode;
        }

        public ShareProjectConstants.VisualizationMode VisualizationMode { get; set; }
    }
}
