/*
 * Builds the presenter for the rules viewer from its meta information. A null argument throws
 * ArgumentNullException. Otherwise the result is always a new MasterViewModel wrapping that meta
 * information.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
    public static class RulesPresenterFactory
    {
        public static IRulesPresenter GetPresenter(RulesMetaInfos metaInfos)
        {
            if (metaInfos == null)
            {
                throw new ArgumentNullException("metaInfos");
            }

            return new MasterViewModel(metaInfos);
        }
    }
}
