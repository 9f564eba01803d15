using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error when a failsafe slave is driven by a DP master interface module on a device
    /// that is not failsafe.
    /// </summary>
    public class DpMasterNotFailsafeRule : MasterNotFailsafeRule
    {
        protected override bool IsCheckedMaster(Article article)
        {
            return null != article && IsDpMasterInterface(article);
        }
    }
}
