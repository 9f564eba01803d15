using Cyravex.Graph;

namespace Cyravex.Business.Model
{
    /// <summary>
    /// A graph node of the business model whose values are read and written by property key.
    /// </summary>
    public interface IBusinessObject : INode
    {
    }
}
