using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.Profibus
{
    /// <summary>
    /// Reports an error when a failsafe slave is driven by a PROFIBUS master whose device is not
    /// failsafe. Masters on a DP master interface module are left to
    /// <see cref="DpMasterNotFailsafeRule"/>.
    /// </summary>
    public class MasterNotFailsafeRule : BaseNetworkCheckRule
    {
        public MasterNotFailsafeRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override string NetworkType
        {
            get { return NetworkTypes.Profibus; }
        }

        /// <summary>
        /// Whether this rule checks the master on the given article.
        /// </summary>
        protected virtual bool IsCheckedMaster(Article article)
        {
            return null == article || !IsDpMasterInterface(article);
        }

        protected bool IsDpMasterInterface(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, ArticleProperties.Values.ArticleGroup.DpMasterInterface);
        }

        protected override IEnumerable<object[]> Check(Network network)
        {
            var failsafeSlave = NetworkHelper.GetSlaveNetworkInterfaces(SolutionGraph, network)
                .Select(ni => NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, ni))
                .FirstOrDefault(device => null != device && IsFailsafe(device));
            if (null == failsafeSlave)
            {
                yield break;
            }

            foreach (var master in NetworkHelper.GetMasterNetworkInterfaces(SolutionGraph, network).ToList())
            {
                var masterDevice = NetworkHelper.GetDeviceForNetworkInterface(SolutionGraph, master);
                if (null == masterDevice || IsFailsafe(masterDevice) || !IsCheckedMaster(ArticleHelper.GetArticle(SolutionGraph, master)))
                {
                    continue;
                }

                yield return new object[] { masterDevice.Name, failsafeSlave.Name };
            }
        }

        /// <summary>
        /// Only the exact string "StandardAndFailsafe" counts, as for the I/O controller.
        /// </summary>
        private static bool IsFailsafe(Device device)
        {
            return "StandardAndFailsafe" == (device.Properties.GetKeyValue("Failsafe") as string);
        }
    }
}
