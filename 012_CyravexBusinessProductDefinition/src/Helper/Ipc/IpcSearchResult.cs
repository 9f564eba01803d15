/*
 * Holds either a failure, with an empty IpcType and no price, or a found IPC type with its price.
 * ValidMlfbFound checks only whether SearchFailure is null and ignores its FailureType.
 */
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public class IpcSearchResult
    {
        public IpcSearchResult(IpcSearchFailure searchFailure)
        {
            SearchFailure = searchFailure;
            IpcType = string.Empty;
        }

        public IpcSearchResult(string ipcType, Price lnPrice)
        {
            IpcType = ipcType;
            LnPrice = lnPrice;
            SearchFailure = null;
        }

        public string IpcType { get; private set; }

        public Price LnPrice { get; private set; }

        public IpcSearchFailure SearchFailure { get; private set; }

        public bool ValidMlfbFound { get { return SearchFailure == null; } }
    }
}
