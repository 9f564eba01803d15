/*
 * Records where and why an MLFB search failed. The position is a zero-based character index that
 * messages show one-based, and the parameterless form has FailureType.None at index 0.
 */
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public class IpcSearchFailure
    {
        public IpcSearchFailure()
        {
            this.FailureType = FailureType.None;
        }

        public IpcSearchFailure(int failurePositionInMlfb, FailureType failureType)
        {
            FailurePositionInMlfb = failurePositionInMlfb;
            FailureType = failureType;
        }

        public int FailurePositionInMlfb { get; private set; }

        public FailureType FailureType { get; private set; }
    }
}
