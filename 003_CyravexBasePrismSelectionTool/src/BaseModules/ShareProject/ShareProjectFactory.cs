using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject
{
    /// <summary>
    /// Creates the share button model, drawn as the meta infos tell.
    /// </summary>
    public static class ShareProjectFactory
    {
        public static IShareProjectPresenter GetShareProjectPresenter(ShareProjectMetaInfos shareProjectMetaInfos)
        {
            return new MasterViewModel(shareProjectMetaInfos);
        }
    }
}
